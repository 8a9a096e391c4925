/*
 * Drives the menu screens through the shared Harness, which runs each scenario in Run and advances
 * frames with Step, then checks static DoubleVision and GameplayScreen state and the screen stack.
 * The tests cover trial versus bought menus and level choice, the pause menu and its music,
 * options that wrap or clamp, and the timed help pages. Settings a test changes are set back at
 * its end, since static state outlives the test.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static DoubleVision.Tests.Harness;

namespace DoubleVision.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TrialUsesFixedLevelsAndSellsAfterLevelFiveUntilBought()
        {
            Run(() =>
            {
                ToMainMenu();
                IList<MenuEntry> entries = Entries(Top<MainMenuScreen>());
                // In trial the main menu entry at index 8 is visible and selectable while entries
                // 4 and 5 cannot be selected; once bought, all three are reversed.
                Assert.True(entries[8].Visible && entries[8].Selectable);
                Assert.False(entries[4].Selectable || entries[5].Selectable);

                StartMode("Arcade mode");
                // A trial arcade game starts on the fixed level at index 2 instead of choosing
                // one.
                Assert.Equal(DoubleVision.allLevels[2].imageSet, DoubleVision.currentLevel.imageSet);
                // Jumping to level 5 and requesting a reset brings up the sell screen, and play
                // continues on the fixed level at index 62.
                DoubleVision.currentLevelNumber = 5;
                DoubleVision.ResetGame = true;
                Step();
                Assert.NotNull(Top<SellScreen>());
                Assert.True(ResourcesAddedDrawing(Top<SellScreen>()) <= 0);
                Assert.Equal(DoubleVision.allLevels[62].imageSet, DoubleVision.currentLevel.imageSet);

                ToMainMenu(bought: true);
                entries = Entries(Top<MainMenuScreen>());
                Assert.False(entries[8].Visible);
                Assert.True(entries[4].Selectable && entries[5].Selectable);
                List<DoubleVision.level_data> levels = DoubleVision.allLevels;
                // Every level gets a play count of 1 except the last Beginner level, which gets 0,
                // so a bought arcade game has one least-played candidate; each element is copied
                // out, changed and stored back.
                int leastPlayed = levels.FindLastIndex(level => level.Catagory == DoubleVision.Catagory_type.Beginner);
                for (int i = 0; i < levels.Count; i++)
                {
                    DoubleVision.level_data level = levels[i];
                    level.playCount = i == leastPlayed ? 0 : 1;
                    levels[i] = level;
                }
                StartMode("Arcade mode", bought: true);
                Assert.Equal(levels[leastPlayed].imageSet, DoubleVision.currentLevel.imageSet);
                // Starting that level raises its play count in allLevels from 0 to 1.
                Assert.Equal(1, levels[leastPlayed].playCount);
            });
        }

        [Fact]
        public void PauseStopsTheMusicAndItsMenuResumesOpensOptionsAndQuits()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("Arcade mode");
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // Start on pad one sets GamePaused and pauses the MediaPlayer; Resume undoes both,
                // and 0.6 seconds later gameplay is on top again.
                play.HandleInput(Pad(PlayerIndex.One, Buttons.Start));
                Assert.IsType<PauseMenuScreen>(TopScreen);
                Assert.True(DoubleVision.GamePaused);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);

                Choose("Resume");
                Assert.False(DoubleVision.GamePaused);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Step(0.1, 6);
                Assert.Same(play, TopScreen);

                // Escape opens the same pause menu; Options is reached from it and Escape backs
                // out again.
                play.HandleInput(Keys(Microsoft.Xna.Framework.Input.Keys.Escape));
                Step(0.1, 6);
                Choose("Options");
                Assert.IsType<OptionsMenuScreen>(TopScreen);
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Escape));
                Step(0.1, 6);

                Choose("Quit");
                // Quit needs a further Enter before the loading screen appears; once loading ends
                // no gameplay screen is left and the main menu sits over the background screen.
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Step(0.1, 3);
                Assert.NotNull(Top<LoadingScreen>());
                Step(0.1, 15);
                Assert.Null(Top<GameplayScreen>());
                Assert.NotNull(Top<BackgroundScreen>());
                Assert.IsType<MainMenuScreen>(TopScreen);
            });
        }

        [Fact]
        public void OptionsChangeTheirSettingsWrappingOrClamping()
        {
            Run(() =>
            {
                ToMainMenu();
                Choose("Options");
                Step();
                // Sensitivity wraps from 10 to 1 when selected, then rises by one, while
                // thumbstick-left lowers it and holds at 1.
                DoubleVision.cursorSensitivity = 10;
                Choose("Cursor sensitivity");
                Assert.Equal(1, DoubleVision.cursorSensitivity);
                Choose("Cursor sensitivity");
                Assert.Equal(2, DoubleVision.cursorSensitivity);
                Press(Pad(PlayerIndex.One, Buttons.LeftThumbstickLeft));
                Assert.Equal(1, DoubleVision.cursorSensitivity);
                Press(Pad(PlayerIndex.One, Buttons.LeftThumbstickLeft));
                Assert.Equal(1, DoubleVision.cursorSensitivity);
                DoubleVision.cursorSensitivity = 5;

                // Sound, Music and Rumble toggle on each selection and are chosen twice to restore
                // them; music off stops the MediaPlayer and music on plays it again.
                Choose("Sound");
                Assert.False(DoubleVision.SoundON);
                Choose("Sound");
                Choose("Music:");
                Assert.False(DoubleVision.MusicON);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                Choose("Music:");
                Assert.True(DoubleVision.MusicON);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Choose("Rumble");
                Assert.False(DoubleVision.rumbleON);
                Choose("Rumble");

                // Selecting volume at 0.95 wraps it to 0, while thumbstick-right from 0.95 clamps
                // at 1 and the MediaPlayer volume follows.
                DoubleVision.MusicVolume = 0.95f;
                Choose("Music volume");
                Assert.Equal(0f, DoubleVision.MusicVolume);
                DoubleVision.MusicVolume = 0.95f;
                Press(Pad(PlayerIndex.One, Buttons.LeftThumbstickRight));
                Assert.Equal(1f, DoubleVision.MusicVolume);
                Assert.Equal(1f, MediaPlayer.Volume);
                DoubleVision.MusicVolume = 0.3f;

                // Background 9 wraps to 0, and after a frame the entry at index 5 shows its name.
                GameplayScreen.CurrentBackground = 9;
                Choose("Background");
                Assert.Equal(0, GameplayScreen.CurrentBackground);
                Step();
                Assert.Equal("Background: Bricks", Entries((MenuScreen)TopScreen)[5].Text);
                GameplayScreen.CurrentBackground = 2;
            });
        }

        [Fact]
        public void HelpHasThreePagesThatCloseWhenSelectedOrTimedOut()
        {
            Run(() =>
            {
                ToMainMenu();
                Choose("How do I play?");
                // Three help pages are stacked at once; Enter closes the top one and the rest
                // close on timers.
                Assert.Equal(3, Manager.GetScreens().OfType<HelpScreen>().Count());
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Step(0.1, 6);
                Assert.Equal(2, Manager.GetScreens().OfType<HelpScreen>().Count());
                // The second page survives 124 one-second steps and is gone after two more; the
                // last closes within 45 further steps, leaving the main menu on top.
                Step(1, 124);
                Assert.Equal(2, Manager.GetScreens().OfType<HelpScreen>().Count());
                Step(1, 2);
                Assert.Single(Manager.GetScreens().OfType<HelpScreen>());
                Step(1, 45);
                Assert.Empty(Manager.GetScreens().OfType<HelpScreen>());
                Assert.IsType<MainMenuScreen>(TopScreen);
            });
        }
    }
}

/*
 * Drives the game through the test harness to check start-up: the splash timing out, the first pad
 * press choosing the controlling player, the main menu's sign-in warning and the exit
 * confirmation. Each test runs inside Run, advances time with Step and feeds input with Press.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static DoubleVision.Tests.Harness;

namespace DoubleVision.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashClosesAfterThreeSecondsThenStartupPadBecomesControllingPlayer()
        {
            Run(() =>
            {
                // Clears all screens and flags so the following Step starts the splash sequence
                // afresh.
                foreach (GameScreen screen in Manager.GetScreens())
                    Manager.RemoveScreen(screen);
                DoubleVision.splashShown = DoubleVision.saveNoteShown = DoubleVision.splashDone = DoubleVision.saveNoteDone = DoubleVision.mainMenuShown = false;
                Step();
                Assert.IsType<SplashScreen>(TopScreen);
                Assert.NotNull(Top<StartupScreen>());

                // Five half-second steps reach 2.5 s, short of three seconds; three more reach 4
                // s, past it.
                Step(0.5, 5);
                Assert.False(DoubleVision.splashDone);
                Step(0.5, 3);
                Assert.True(DoubleVision.splashDone);
                Assert.IsType<StartupScreen>(TopScreen);
                Assert.True(ResourcesAddedDrawing(TopScreen) <= 0);

                // Pad two presses rather than pad one, so the checks show the presser is recorded.
                Press(Pad(PlayerIndex.Two, Buttons.A));
                Assert.Equal(PlayerIndex.Two, DoubleVision.controllingPlayer[0]);
                Assert.Equal(PlayerIndex.Two, TopScreen.ControllingPlayer);
                Step(0.5, 2);

                Assert.Null(Top<StartupScreen>());
                Assert.NotNull(Top<BackgroundScreen>());
                Assert.Equal(PlayerIndex.Two, Top<MainMenuScreen>().ControllingPlayer);
            });
        }

        [Fact]
        public void MainMenuWarnsUntilSignedInAndExitAsksFirst()
        {
            Run(() =>
            {
                // Enter on the warning signs in gamer one under the system user name, and that
                // user's awards file must then exist.
                ToMainMenu(signedIn: false);
                Assert.IsType<MessageBoxScreen>(TopScreen);
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                Assert.Equal(System.Environment.UserName, DoubleVision.playerName[0]);
                Step(0.1, 5);
                Assert.False(DoubleVision.AwardsLoadRequested);
                Assert.True(File.Exists(Path.Combine(Storage, "DoubleVision", "awards_" + System.Environment.UserName + ".lst")));
                Assert.IsType<MainMenuScreen>(TopScreen);

                // Escape instead sets DoNotSave and still returns to the menu.
                ToMainMenu(signedIn: false);
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Escape));
                Assert.True(DoubleVision.DoNotSave);
                Step(0.1, 5);
                Assert.IsType<MainMenuScreen>(TopScreen);

                // Only Enter on the confirmation box sets ExitRequested, which is then cleared for
                // later tests.
                Choose("Exit");
                Assert.IsType<MessageBoxScreen>(TopScreen);
                Assert.False(ExitRequested);
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Assert.True(ExitRequested);
                ExitRequested = false;
            });
        }
    }
}

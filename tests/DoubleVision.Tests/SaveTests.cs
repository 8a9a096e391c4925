/*
 * Checks that high scores, awards, storage state and level loading reach disk and the screens.
 * Work is asked for through static flags on DoubleVision (ScoreSaveRequested, AwardsInitRequested,
 * LevelLoadRequested and others) and done during the next Step; Saved then reads the written XML
 * back from the harness storage folder. Static state a test changes is restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static DoubleVision.Tests.Harness;

namespace DoubleVision.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// Reads a file from the DoubleVision folder under the harness Storage path and
        /// deserializes it as T with XmlSerializer.
        /// </summary>
        static T Saved<T>(string file)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(Storage, "DoubleVision", file)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>
        /// Replaces the static player list with new players holding the given scores, in argument
        /// order.
        /// </summary>
        static void Players(params int[] scores)
        {
            GameplayScreen.players.Clear();
            foreach (int score in scores)
                GameplayScreen.players.Add(new Player { Score = score });
        }

        [Fact]
        public void FinishedScoresEnterTheTableInRankOrderAndTheScreenSwitchesAndResets()
        {
            Run(() =>
            {
                ToMainMenu(bought: true);
                DoubleVision.currentGameMode = DoubleVision.game_mode.Arcade;
                DoubleVision.ScoreInitRequested = true;
                Step();
                DoubleVision.playerName[1] = "Second";
                Players(40, 0);
                DoubleVision.ScoreSaveRequested = true;
                Step();

                DoubleVision.HighScoreData table = Saved<DoubleVision.HighScoreData>("Arcade.highscore");
                // The default table runs from 45 down to 0 in steps of 5; player one's 40 goes
                // after the existing 40, so Tester is third and the old 0 falls off, while player
                // two's 0 does not enter.
                Assert.Equal(new[] { 45, 40, 40, 35, 30, 25, 20, 15, 10, 5 }, table.Score);
                Assert.Equal("Tester", table.PlayerName[2]);
                Assert.DoesNotContain("Second", table.PlayerName);
                HiScoreMenuScreen screen = Assert.IsType<HiScoreMenuScreen>(TopScreen);
                // highlightedScores is private, so reflection reads it; it holds both finished
                // scores in player order.
                FieldInfo highlighted = typeof(HiScoreMenuScreen).GetField("highlightedScores", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(new[] { 40, 0 }, (List<int>)highlighted.GetValue(screen));
                Step(0.1, 3);
                // Once the screen settles, the first entry's private Selected event must hold
                // exactly one handler.
                Delegate selected = (Delegate)typeof(MenuEntry).GetField("Selected", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Entries(screen)[0]);
                Assert.Single(selected.GetInvocationList());

                ToMainMenu(bought: true);
                Choose("Highscores");
                Step();
                // On the highscores screen Y then Enter resets the Arcade table to its ten default
                // scores.
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Y));
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Step(0.1, 6);
                Assert.Equal(new[] { 45, 40, 35, 30, 25, 20, 15, 10, 5, 0 }, Saved<DoubleVision.HighScoreData>("Arcade.highscore").Score);

                Assert.Equal(DoubleVision.game_mode.Arcade, DoubleVision.currentGameMode);
                ToMainMenu(bought: true);
                Choose("Highscores");
                Step();
                // Right and Left switch the shown mode between Arcade and PuzzleJunk, and
                // PuzzleJunk's own table file exists afterwards.
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Right));
                Assert.Equal(DoubleVision.game_mode.PuzzleJunk, DoubleVision.currentGameMode);
                Step(0.1, 6);
                Assert.IsType<HiScoreMenuScreen>(TopScreen);
                Assert.True(File.Exists(Path.Combine(Storage, "DoubleVision", "PuzzleJunk.highscore")));
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Left));
                Assert.Equal(DoubleVision.game_mode.Arcade, DoubleVision.currentGameMode);
            });
        }

        [Fact]
        public void EachAwardRuleUnlocksItsAwardForPlayerOneAndIsSavedUnderTheSignedInName()
        {
            Run(() =>
            {
                ToMainMenu(bought: true);
                Players(0);
                DoubleVision.AwardsInitRequested = true;
                Step(0.1, 3);
                // Rules are applied in order to the same player without undoing earlier ones, so
                // each Step must report only the award just met; Score 100001 still meets the
                // 15001 rule, yet only Money Bags may appear.
                var rules = new (Action<Player> meet, string award)[]
                {
                    (p => p.Score = 15001, "Pocket Change"),
                    (p => p.Score = 100001, "Money Bags"),
                    (p => p.Completed_Arcade = true, "Gamer"),
                    (p => p.Completed_Freeplay = p.Completed_PuzzleJunk = true, "Grand Master"),
                    (p => p.Seconds_Played = 1800, "Time Challenge"),
                    (p => p.Arcade_Win_Count = p.Freeplay_Win_Count = p.PuzzleJunk_Win_Count = 1, "Juggler"),
                    (p => p.PuzzleJunk_Win_Count = 50, "Puzzle Junker"),
                    (p => p.Arcade_Win_Count = 50, "Double Vision"),
                    (p => p.Freeplay_Win_Count = 50, "Freeplay Junkie"),
                    (p => GameplayScreen.DefeatedP2 = true, "Head 2 Head"),
                    (p => p.Completed_ArcadeWithoutHints = true, "Seeker"),
                    (p => p.Completed_FreeplayWithoutHints = true, "Determination"),
                };
                List<string> unlocked = new List<string>();
                // Collects award names; the handler and the static DefeatedP2 are removed or reset
                // in finally so a failing rule leaks into no other test.
                EventHandler<AwardUnlockedEventArgs> record = (sender, e) => unlocked.Add(e.Award.Name);
                DoubleVision.awards.AwardUnlocked += record;
                try
                {
                    foreach (var rule in rules)
                    {
                        unlocked.Clear();
                        rule.meet(GameplayScreen.players[0]);
                        Step();
                        Assert.Equal(new[] { rule.award }, unlocked);
                    }
                }
                finally
                {
                    DoubleVision.awards.AwardUnlocked -= record;
                    GameplayScreen.DefeatedP2 = false;
                }
                Step();
                // The set is saved under the signed-in name, every entry unlocked by the twelve
                // rules.
                DoubleVision.AwardSet saved = Saved<DoubleVision.AwardSet>("awards_Tester.lst");
                Assert.Equal("Tester", saved.owner);
                Assert.All(saved.entries, entry => Assert.True(entry.unLocked));

                GameplayScreen.players[0].Score = 0;
                Choose("Awards");
                Step();
                Assert.IsType<AwardsScreen>(TopScreen);
                // Y then Enter on the awards screen locks every saved entry again.
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Y));
                Press(Keys(Microsoft.Xna.Framework.Input.Keys.Enter));
                Step(0.1, 3);
                Assert.All(Saved<DoubleVision.AwardSet>("awards_Tester.lst").entries, entry => Assert.False(entry.unLocked));
            });
        }

        [Fact]
        public void CancelledOrDisconnectedStorageStopsSavingAndSignInSetsNames()
        {
            Run(() =>
            {
                ToMainMenu(bought: true);
                // A cancelled storage selector leaves storage closed, and a later score load
                // request is cleared without leaving the main menu.
                Guide.StorageSelectorCancels = true;
                DoubleVision.deviceManager.PromptForDevice();
                Step();
                Assert.False(DoubleVision.storageOpen);
                DoubleVision.ScoreLoadRequested = true;
                Step();
                Assert.False(DoubleVision.ScoreLoadRequested);
                Assert.IsType<MainMenuScreen>(TopScreen);

                Guide.StorageSelectorCancels = false;
                DoubleVision.deviceManager.PromptForDevice();
                DoubleVision.storageOpen = true;
                Step();
                // Disconnecting an open device closes storage, and an award save request is then
                // cleared.
                Guide.Storage.IsConnected = false;
                Step();
                Assert.False(DoubleVision.storageOpen);
                DoubleVision.AwardsSaveRequested = true;
                Step();
                Assert.False(DoubleVision.AwardsSaveRequested);

                // Signing out sets player one's name to "Player 1"; signing in sets the gamer's
                // name.
                SignedInGamer.SignOut(PlayerIndex.One);
                Assert.Equal("Player 1", DoubleVision.playerName[0]);
                SignedInGamer.SignIn(PlayerIndex.One, "Tester");
                Assert.Equal("Tester", DoubleVision.playerName[0]);
            });
        }

        [Fact]
        public void LevelsLoadAndAreCountedByCategoryUpToTheFirstMissingNumber()
        {
            Run(() =>
            {
                string gap = Path.Combine("Content", "GapLevels");
                Directory.CreateDirectory(gap);
                // The gap folder holds b1, b2, b4 and w1; counting stops at the first missing
                // number, so b4 is left out and 3 levels load, 2 Beginner and 1 PuzzleJunk, while
                // the full folder has 34 in each of four categories, 136 in all.
                foreach (string name in new[] { "b1", "b2", "b4", "w1" })
                    File.Copy(Path.Combine("Content", "Levels", name + ".level"), Path.Combine(gap, name + ".level"), true);
                try
                {
                    foreach (var (path, levels, perCategory) in new[] { ("GapLevels/", 3, new[] { 2, 0, 0, 1 }), ("Levels/", 136, new[] { 34, 34, 34, 34 }) })
                    {
                        // The level list and all four counts are cleared before each load.
                        DoubleVision.allLevels = null;
                        DoubleVision.NumberOfBeginnerLevels = DoubleVision.NumberOfIntermediateLevels = DoubleVision.NumberOfAdvancedLevels = DoubleVision.NumberOfPuzzleJunkLevels = 0;
                        DoubleVision.LevelPath = path;
                        DoubleVision.LevelLoadRequested = true;
                        Step();
                        Assert.Equal(levels, DoubleVision.allLevels.Count);
                        Assert.Equal(perCategory, new[] { DoubleVision.NumberOfBeginnerLevels, DoubleVision.NumberOfIntermediateLevels, DoubleVision.NumberOfAdvancedLevels, DoubleVision.NumberOfPuzzleJunkLevels });
                    }
                }
                finally
                {
                    // Restores the normal level path and deletes the temporary folder even when an
                    // assertion fails.
                    DoubleVision.LevelPath = "Levels/";
                    Directory.Delete(gap, true);
                }
            });
        }
    }
}

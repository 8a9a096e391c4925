/*
 * Plays whole rounds of each game mode through the Harness: StartMode begins a level, Mark or
 * FindAll make finds and misses at positions from OnScreen, and Step lets time pass. The
 * assertions follow the static scoring queue on GameplayScreen (PointsRemaining, PointsToDeduct,
 * TimeToDeduct), the boxes still in DoubleVision.currentLevel.Coords and the screen stack through
 * wins, losses, continues, hints, two-player freeplay and online score submission.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static DoubleVision.Tests.Harness;

namespace DoubleVision.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Scans a 20-pixel grid over a 1024 by 512 area and returns the screen position of the
        /// first 12 by 12 square, centred on a grid point, that no remaining box overlaps; the
        /// first tried is the square at (4, 4). It throws if every square is covered, since no miss
        /// could then be made.
        /// </summary>
        static Vector2 FreeSpot()
        {
            for (int y = 10; y < 512; y += 20)
                for (int x = 10; x < 1024; x += 20)
                {
                    Rectangle spot = new Rectangle(x - 6, y - 6, 12, 12);
                    if (!DoubleVision.currentLevel.Coords.Any(box => box.Intersects(spot)))
                        return OnScreen(spot);
                }
            throw new InvalidOperationException("no free spot");
        }

        [Fact]
        public void ArcadeMarksTwinsChargesMissesAndPaysTheTimeBonus()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("Arcade mode");
                string firstLevel = DoubleVision.currentLevel.imageSet;
                int boxes = DoubleVision.currentLevel.Coords.Count;
                Rectangle left = DoubleVision.currentLevel.Coords[0];

                Mark(play, OnScreen(left));
                // Marking the left box also marks its twin 512 pixels to the right, removes both
                // from Coords and queues 500 points.
                Assert.Equal(new[] { left, new Rectangle(left.X + 512, left.Y, left.Width, left.Height) }, GameplayScreen.foundCoords);
                Assert.Equal(boxes - 2, DoubleVision.currentLevel.Coords.Count);
                Assert.Equal(500, GameplayScreen.PointsRemaining);

                // The next find comes while the first still pays out; the queue ends at exactly
                // zero, so the win is seen.
                FindAll(play);
                Assert.InRange(GameplayScreen.PointsRemaining, 600, 900);
                for (int i = 0; i < 150 && !DoubleVision.GameWon; i++)
                    Step(0.02);
                Assert.True(DoubleVision.GameWon);
                // The score is 500 per pair, so a level of 10 boxes (5 pairs) ends at 2500 before
                // the bonus.
                Assert.Equal(500 * boxes / 2, GameplayScreen.players[0].Score);
                int bonus = GameplayScreen.PointsRemaining;
                // The time bonus is about 10 points per remaining second; the range allows 100
                // below and 10 above ten times the truncated RemainingTime.
                Assert.InRange(bonus, 10 * (int)GameplayScreen.RemainingTime - 100, 10 * (int)GameplayScreen.RemainingTime + 10);
                int score = GameplayScreen.players[0].Score;
                // After 8 seconds the next level is loaded, the bonus is in the score and
                // RemainingTime lies between 185 and 199.
                Step(0.1, 80);
                Assert.Equal(1, DoubleVision.currentLevelNumber);
                Assert.NotEqual(firstLevel, DoubleVision.currentLevel.imageSet);
                Assert.Equal(score + bonus, GameplayScreen.players[0].Score);
                Assert.InRange(GameplayScreen.RemainingTime, 185, 199);

                float time = GameplayScreen.RemainingTime;
                // A miss queues 30 seconds and 300 points; 1.2 seconds of steps are enough for
                // both to be taken in full.
                Mark(play, FreeSpot());
                Assert.Equal(30, GameplayScreen.TimeToDeduct);
                Assert.Equal(300, GameplayScreen.PointsToDeduct);
                Step(0.02, 60);
                Assert.Equal(score + bonus - 300, GameplayScreen.players[0].Score);
                Assert.True(time - GameplayScreen.RemainingTime >= 30);
            });
        }

        /// <summary>
        /// Leaves a hundredth of a second on the clock and steps 3 seconds so the round runs out of
        /// time.
        /// </summary>
        static void RunOutOfTime()
        {
            GameplayScreen.RemainingTime = 0.01f;
            Step(0.5, 6);
        }

        [Fact]
        public void LosingOnTimeOffersAContinueThenTheLoseScreen()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("Arcade mode");
                int boxes = DoubleVision.currentLevel.Coords.Count;
                Mark(play, OnScreen(DoubleVision.currentLevel.Coords[0]));

                RunOutOfTime();
                Assert.True(DoubleVision.GameLost);
                Assert.True(ResourcesAddedDrawing(TopScreen) <= 0);
                // Continuing spends the one continue, queues a 5000-point charge, puts back the
                // box found earlier and resets the clock to 199.
                Choose("Continue");
                Assert.Equal(0, GameplayScreen.players[0].continues);
                Assert.Equal(5000, GameplayScreen.PointsToDeduct);
                Assert.Equal(boxes, DoubleVision.currentLevel.Coords.Count);
                Assert.Equal(199, GameplayScreen.RemainingTime);

                RunOutOfTime();
                // With no continue left the lose menu appears instead, while a new game is offered
                // the continue menu again.
                Assert.IsType<LoseMenuScreen>(TopScreen);
                Assert.True(ResourcesAddedDrawing(TopScreen) <= 0);
                Choose("Return to main menu");
                Step(0.1, 6);
                Assert.NotNull(Top<MainMenuScreen>());

                StartMode("Arcade mode");
                RunOutOfTime();
                Assert.IsType<ContinueMenuScreen>(TopScreen);
                Choose("Return to main menu");
                Step(0.1, 6);
                Assert.NotNull(Top<MainMenuScreen>());
            });
        }

        [Fact]
        public void HintsCostPointsLastThreeSecondsAndComeBackWithBonusPoints()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("Arcade mode");
                // Y spends one of three hints for 500 points; the hint is still shown after 2.5
                // seconds and gone after 3.5.
                play.HandleInput(Pad(PlayerIndex.One, Buttons.Y));
                Assert.Equal(2, GameplayScreen.players[0].RemainingHints);
                Assert.Equal(500, GameplayScreen.PointsToDeduct);
                Assert.True(play.ShowAHint);
                Step(0.5, 5);
                Assert.True(play.ShowAHint);
                Step(0.5, 2);
                Assert.False(play.ShowAHint);

                Rectangle safe = DoubleVision.safeBounds;
                // The expected hint position is the horizontal centre of safeBounds less 512 plus
                // its left edge, then 512 + 64 plus the width of "Hints: " in the large font; y is
                // the vertical centre less 256 plus the top, then 512. The cursor goes 8 pixels
                // past that point, where A also spends a hint.
                float x = safe.Width / 2 - 512 + safe.Left + 512 + 64 + DoubleVision.Font_Large.MeasureString("Hints: ").X;
                MoveCursor(play, new Vector2(x + 8, safe.Height / 2 - 256 + safe.Top + 512 + 8));
                Assert.True(play.CursorOverHint);
                play.HandleInput(Pad(PlayerIndex.One, Buttons.A));
                Assert.Equal(1, GameplayScreen.players[0].RemainingHints);

                // With bonusCounter at 16450 and 100 points still draining, 1.2 seconds earn one
                // hint and zero the counter; a count of 3 stays at 3.
                foreach (int hints in new[] { 1, 3 })
                {
                    GameplayScreen.players[0].RemainingHints = hints;
                    GameplayScreen.players[0].bonusCounter = 16450;
                    GameplayScreen.PointsToDeduct = 0;
                    GameplayScreen.PointsRemaining = 100;
                    Step(0.2, 6);
                    Assert.Equal(Math.Min(hints + 1, 3), GameplayScreen.players[0].RemainingHints);
                    Assert.Equal(0, GameplayScreen.players[0].bonusCounter);
                }
            });
        }

        [Fact]
        public void FreeplayHasNoClockRefillsHintsAndCountsFindsPerPlayer()
        {
            Run(() =>
            {
                // player2active is static, so it is cleared before and after; Freeplay's clock
                // does not move over 2 seconds.
                GameplayScreen.player2active = false;
                GameplayScreen play = StartMode("Freeplay", bought: true);
                SignedInGamer.SignIn(PlayerIndex.Two, "Second");
                float time = GameplayScreen.RemainingTime;
                Step(0.5, 4);
                Assert.Equal(time, GameplayScreen.RemainingTime);

                // Start on pad two from a signed-in gamer adds a second player named after that
                // gamer.
                play.HandleInput(Pad(PlayerIndex.Two, Buttons.Start));
                Assert.True(GameplayScreen.player2active);
                Assert.Equal(2, GameplayScreen.players.Count);
                Assert.Equal("Second", DoubleVision.playerName[1]);

                // Player two marks through the cursor2Position field; the find adds to p2Count and
                // queues no points in Freeplay.
                Mark(play, OnScreen(DoubleVision.currentLevel.Coords[1]), PlayerIndex.Two, "cursor2Position");
                Assert.Equal(1, play.p2Count);
                Assert.Equal(0, GameplayScreen.PointsRemaining);

                GameplayScreen.players[0].RemainingHints = 0;
                // With the level number just below freeplayCap, clearing this level gives the
                // freeplay win: hints refill to 3, a message box covers the win menu, and
                // DefeatedP2 is set only if player one found more.
                DoubleVision.currentLevelNumber = GameplayScreen.freeplayCap - 1;
                FindAll(play);
                Assert.True(play.p1Count >= 1);
                Step(0.1, 20);
                Assert.Equal(3, GameplayScreen.players[0].RemainingHints);
                Assert.NotNull(Top<WinMenuScreen>());
                Assert.IsType<MessageBoxScreen>(TopScreen);
                Assert.True(ResourcesAddedDrawing(Top<WinMenuScreen>()) <= 0);
                Assert.Equal(play.p1Count > play.p2Count, GameplayScreen.DefeatedP2);
                GameplayScreen.player2active = false;
            });
        }

        [Fact]
        public void PuzzleJunkUsesWLevelsWithASixtySecondClockAndNoTwins()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("PuzzleJunk");
                // PuzzleJunk picks a "w" level with about 60 seconds on the clock, and a marked
                // box removes only itself, with no twin.
                Assert.StartsWith("w", DoubleVision.currentLevel.imageSet);
                Assert.Equal(DoubleVision.Catagory_type.PuzzleJunk, DoubleVision.currentLevel.Catagory);
                Assert.InRange(GameplayScreen.RemainingTime, 55, 60);
                int boxes = DoubleVision.currentLevel.Coords.Count;
                Rectangle box = DoubleVision.currentLevel.Coords[0];
                Mark(play, OnScreen(box));
                Assert.Equal(new[] { box }, GameplayScreen.foundCoords);
                Assert.Equal(boxes - 1, DoubleVision.currentLevel.Coords.Count);
            });
        }

        [Fact]
        public void XSubmitsTheScoreOnlineAndRebuildsTheLines()
        {
            Run(() =>
            {
                GameplayScreen play = StartMode("Arcade mode");
                GameplayScreen.players[0].Score = 987654;
                // X adds a line of name, score and "at" to _Data and sets the instructions to the
                // network list.
                play.HandleInput(Keys(Microsoft.Xna.Framework.Input.Keys.X));
                Assert.StartsWith("Tester: 987654 at ", DoubleVision._Data[0]);
                Assert.Equal("Network highscores", DoubleVision._Instructions);

                int submitted = DoubleVision.onlineHighscores.GetHighscores(new Highscore[100]);
                InputState held = Keys(Microsoft.Xna.Framework.Input.Keys.X);
                // Copying the current keyboard state into the previous one makes X a held key
                // rather than a new press, and the online count stays unchanged.
                held.LastKeyboardStates[(int)DoubleVision.controllingPlayer[0]] = held.CurrentKeyboardStates[(int)DoubleVision.controllingPlayer[0]];
                play.HandleInput(held);
                Assert.Equal(submitted, DoubleVision.onlineHighscores.GetHighscores(new Highscore[100]));
            });
        }
    }
}

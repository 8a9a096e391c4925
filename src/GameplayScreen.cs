/*
 * Runs one stage of a find-the-pair picture game. The picture is 1024×512 and made of two
 * 512-pixel halves. Players steer cursors with keys, D-pad or stick and press A on object
 * rectangles in either half. HandleInput reads the controls, marks finds and misses, and queues
 * point, time and hint changes in static fields. Update pays those queues out one small step per
 * frame, runs the clock, decides win or loss, animates the picture swap and calls resetGame, which
 * rebuilds the player list and loads the next level through GetNewLevel. Draw renders the picture,
 * boxes, hint marker and HUD from that shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace DoubleVision
{
    /// <summary>
    /// Screen that owns one stage of play. State is split between instance fields (cursors, hover
    /// results, timers, textures) and static fields (score and time queues, the clock, the player
    /// list, found and missed boxes, the current picture). The static fields keep their values
    /// across instances of this screen and across stages unless resetGame sets them.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Index into Backgrounds for the full-screen backdrop drawn behind the picture.
        /// LoadContent adds ten textures, so valid values run from 0 to 9.
        /// </summary>
        static public int CurrentBackground = 2;
        /// <summary>
        /// True while the stage picture is animating out and in. While it is set, Update skips the
        /// hover tests and advances bgScale instead. It starts true so the first picture grows in
        /// from nothing.
        /// </summary>
        bool bgTransitioning = true;
        /// <summary>
        /// Direction of the picture transition. False shrinks previousImageSet toward scale 0 and
        /// true grows ImageSet toward scale 1. Update switches it back to true when the shrink
        /// reaches 0.
        /// </summary>
        bool bgTransitionOn = true;
        /// <summary>
        /// Keeps the finished stage's picture after ImageSet is cleared on a win, so Draw can go on
        /// shrinking it while resetGame loads the next one.
        /// </summary>
        Texture2D previousImageSet;
        /// <summary>
        /// Picture scale from 0 to 1 used by Draw. Update moves it by the frame time in seconds, so
        /// each half of the transition lasts about one second.
        /// </summary>
        float bgScale;
        /// <summary>
        /// Backdrop textures, added by LoadContent in a fixed order; CurrentBackground picks one by
        /// its position in this list.
        /// </summary>
        List<Texture2D> Backgrounds = new List<Texture2D>();

        public static bool NoControllersAttached = false;
        public static bool usedAHint = false;

        //Default configuration
        /********************************/
        public static bool player2active = false;
        /// <summary>
        /// Set by resetGame when a two-player run reaches the mode's cap with player 1 holding more
        /// finds than player 2. Cleared again when a second player joins.
        /// </summary>
        public static bool DefeatedP2 = false;
        /// <summary>
        /// Number of objects each cursor found this session. Draw shows them beside each name in
        /// two-player Freeplay, and resetGame compares them to name the winner. Both return to 0
        /// when player 2 joins.
        /// </summary>
        public int p1Count = 0;
        public int p2Count = 0;

        //points-given per sucesful object find
        public static int correctPointValue = 500;
        //deduction are taken IF player attempts to click empty space (incorrectlly marks the picture)
        //points are also deducted when a Hint is used
        public static int incorrectDeductionValue = 300;
        /// <summary>
        /// These penalties are never taken at once. They are added to PointsToDeduct, which Update
        /// drains in steps while the score turns red.
        /// </summary>
        public static int hintDeductionValue = 500;
        public static int continueDeductionValue = 5000;

        //penalty incures for missclicks. effects ARCADE and PuzzleJunk modes only
        public static int incorrectTimeDeductionValue = 30;

        //there are 30 levels in arcade mode, 50 in freeplay mode, and 25 in PuzzleJunk
        public static int arcadeCap = 30;
        /// <summary>
        /// resetGame compares the level number with the active mode's cap after the number has been
        /// raised for a win, so with arcadeCap 30 the run ends after the thirtieth win. GetNewLevel
        /// also cuts each cap into thirds and halves to choose the difficulty.
        /// </summary>
        public static int freeplayCap = 50;
        public static int puzzleJunkCap = 25;
        /********************************/

        double elapsedTime;
        /// <summary>
        /// Seconds spent on the current stage while it is neither won nor lost. resetGame adds its
        /// whole-second part to Seconds_Played and then sets it back to 0.
        /// </summary>
        public double gameTimer = 0;
        /// <summary>
        /// Points earned but not yet added to the score. Update moves them into players[0].Score
        /// and bonusCounter a step at a time, and the win check waits for this queue to reach 0.
        /// </summary>
        public static int PointsRemaining = 0;
        /// <summary>
        /// Points still to be taken from players[0]. Update drains them in steps of at most 20 and
        /// drops whatever is left once bonusCounter reaches 0.
        /// </summary>
        public static int PointsToDeduct = 0;
        /// <summary>
        /// Seconds still to be taken off RemainingTime after misses. Update removes one second per
        /// step, and Draw shows the clock in red while this is above 0.
        /// </summary>
        public static int TimeToDeduct = 0;
        /// <summary>
        /// True while a hint marker is active. A hint press sets it with HintTimer at 3 seconds,
        /// and Update clears it when the timer runs out. No new hint can start while it is set.
        /// </summary>
        public bool ShowAHint = false;
        /// <summary>
        /// Set by Draw once it has chosen an object for the current hint, so the marker stays on
        /// that object for the rest of the hint's time.
        /// </summary>
        public bool HintLocated  =false;
        /// <summary>
        /// Top-left corner, in screen pixels, where Draw places the hint icon.
        /// </summary>
        public Vector2 HintLocation = new Vector2();
        /// <summary>
        /// Seconds left on the current hint marker. Update also uses a positive value to mute the
        /// per-step deduction sound.
        /// </summary>
        public float HintTimer = 0.0f;
        /// <summary>
        /// Seconds until the next step of PointsToDeduct. It counts down only on frames where no
        /// step is paid.
        /// </summary>
        public float PointDTimer = 0.0f;
        /// <summary>
        /// Seconds until the next step of PointsRemaining, set to 0.1 after each step.
        /// </summary>
        public float PointATimer = 0.0f;
        /// <summary>
        /// Seconds until the next one-second step of TimeToDeduct.
        /// </summary>
        public float TimeDTimer = 0.0f;
        /// <summary>
        /// Loss display timer. A positive value counts down the 2 seconds during which missed boxes
        /// show. At exactly 0 Update offers a continue or ends the run. The value -1 records that
        /// the lose screen has already been added, so neither branch runs again.
        /// </summary>
        public float WaitForMeTimer = 0.0f;
        /// <summary>
        /// Stage clock in seconds for Arcade and PuzzleJunk. resetGame sets it to 199 or 60, and
        /// Freeplay never counts it down.
        /// </summary>
        public static float RemainingTime = 199;
        float scale = 1.5f;

        /// <summary>
        /// Player records. Index 0 holds the score, hints, continues and statistics used by both
        /// cursors. Index 1 exists only after a second player joins, and resetGame rebuilds the
        /// whole list each stage.
        /// </summary>
        public static List<Player> players = new List<Player>();

        /// <summary>
        /// Created once and shared by every instance. All textures, stage pictures and songs are
        /// loaded through it, so UnloadContent releases all of them together.
        /// </summary>
        public static ContentManager content;

        //load image set
        Texture2D Background;
        /// <summary>
        /// Current stage picture, whose left and right halves are each 512 pixels wide. It is null
        /// while the next stage loads, and Draw then stops after the background and loading text.
        /// </summary>
        public static Texture2D ImageSet;
        Texture2D Cursor;
        Texture2D Cursor2;
        Texture2D HintIcon;
        Texture2D HintIconButton;
        Texture2D TimerIcon;
        /// <summary>
        /// One generator shared by music choice, random level picks and the shaking clock shadow.
        /// </summary>
        Random random = new Random();
        SpriteBatch spriteBatch;

        /// <summary>
        /// Player 1 hover results, recomputed by Update: whether the cursor is over an unfound
        /// object, and whether it is over the hint icons. HandleInput reads them when A is pressed.
        /// </summary>
        public bool CursorOverObject = false;
        public bool CursorOverHint = false;

        /// <summary>
        /// Top-left corner of player 1's cursor in screen pixels. Update clamps it to fullScreen,
        /// and resetGame moves it back to the screen centre.
        /// </summary>
        Vector2 cursorPosition = new Vector2();
        //Player 2
        Vector2 cursor2Position = new Vector2();

        /// <summary>
        /// Player 2's hover results, filled only in Freeplay while a second player is active.
        /// </summary>
        public bool Cursor2OverObject = false;
        public bool Cursor2OverHint = false;

        /// <summary>
        /// Screen rectangle of the 1024×512 picture, centred in the safe area. For a safe area
        /// 1152×648 at (64, 36): Left = 576 − 512 + 64 = 128 and Top = 324 − 256 + 36 = 104. Level
        /// rectangles are stored relative to this corner, so every hit test and box draw adds its
        /// Left and Top.
        /// </summary>
        Rectangle imageRectangleDestination;
        /// <summary>
        /// Rectangles of objects already found, in picture coordinates. Each find adds one entry
        /// per half: two outside PuzzleJunk and one in it. Draw outlines them in white.
        /// </summary>
        public static List<Rectangle> foundCoords;
        /// <summary>
        /// Objects still unfound when the clock ran out, copied from the level on a loss. Draw
        /// outlines them in red until the loss timer expires.
        /// </summary>
        public static List<Rectangle> missedCoords;

        /// <summary>
        /// Part of ImageSet that Draw uses. Its centre (512, 256) serves as the scaling origin, so
        /// the picture grows and shrinks about its middle.
        /// </summary>
        Rectangle imageRectangleSource = new Rectangle(0, 0, 1024, 512);

        /// <summary>
        /// Drawn over every remaining hit rectangle only when Draw's showCollisionBoxes flag is
        /// turned on.
        /// </summary>
        Texture2D collisionBoxTexture;
        /// <summary>
        /// Box graphic used to mark found objects in white and missed objects in red.
        /// </summary>
        Texture2D selectedTexture;

        //Particle system boys n girls... !OW!
        /********************************/
        Texture2D ParticleTexture;
        Texture2D ParticleTexture1;
        Texture2D ParticleTexture2;
        Texture2D ParticleTexture3;
        /********************************/

        public Rectangle colRectLeft;
        /// <summary>
        /// Rectangle under player 1's cursor and its twin in the other half, both in picture
        /// coordinates. An empty Rectangle means there is no twin, as in PuzzleJunk, and
        /// HandleInput skips such values when it adds or removes.
        /// </summary>
        public Rectangle colRectRight;

        /// <summary>
        /// Same pair for player 2's cursor, filled only in two-player Freeplay.
        /// </summary>
        public Rectangle colRectLeft2;
        public Rectangle colRectRight2;

        public Vector2 CursorPercentPosition = new Vector2();

        #endregion

        #region Initialization

        //Begin Methods & Functions
        /********************************/

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            // The screen manager fades this screen in over 1.5 s and out over 0.5 s. Draw reads
            // TransitionPosition and TransitionAlpha to darken the back buffer during these fades.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is static, so a later instance of this screen reuses the one
            // already made, along with whatever it still holds.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services);
            }

            content.RootDirectory = "Content";

            // Each instance gets its own SpriteBatch; Draw opens and closes it once per frame, and
            // again for the disconnect notice.
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);

            //here we decide what levels these stages will belong to...
            #region
            /********************************/
            collisionBoxTexture = content.Load<Texture2D>("HitBox");
            selectedTexture = content.Load<Texture2D>("Selected");

            /********************************/
            Texture2D BG = content.Load<Texture2D>("DoubleVision/background");
            // The order of these Add calls fixes the index that CurrentBackground refers to.
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background2");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background3");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background4");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background5");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background6");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background7");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background8");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background9");
            Backgrounds.Add(BG);

            BG = content.Load<Texture2D>("DoubleVision/background10");
            Backgrounds.Add(BG);

            // Separate cursor graphics so the two players can tell their cursors apart.
            Cursor = content.Load<Texture2D>("DoubleVision/cursor");
            Cursor2 = content.Load<Texture2D>("DoubleVision/cursor2");

            // HintIcon serves two roles: Draw places it over the hinted object, and half its width
            // sets the spacing of the hint buttons and their hit box.
            HintIcon = content.Load<Texture2D>("HintIcon");

            HintIconButton = content.Load<Texture2D>("HintIconButton");

            TimerIcon = content.Load<Texture2D>("MenuGraphics/TimerIcon");
            /********************************/
            #endregion

            //image rectangles
            imageRectangleDestination = new Rectangle(((DoubleVision.safeBounds.Width / 2) - (1024 / 2)) + DoubleVision.safeBounds.Left, ((DoubleVision.safeBounds.Height / 2) - (512 / 2)) + DoubleVision.safeBounds.Top, 1024, 512);
            // There is no level list yet, so an empty one is made and a load is requested. Update
            // builds no stage until that list holds at least one level, because its reset branch
            // checks allLevels.Count.
            if (DoubleVision.allLevels == null)
            {
                DoubleVision.allLevels = new List<DoubleVision.level_data>();
                DoubleVision.LevelLoadRequested = true;
            }
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every asset held by the shared content manager, including ImageSet and
            // previousImageSet. This is why Draw checks IsDisposed before drawing them.
            content.Unload();
        }


        #endregion


        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Get the elapsed time.
            elapsedTime = gameTime.ElapsedGameTime.TotalMilliseconds;

            // Nothing advances while another screen, such as pause, continue or sell, has the
            // focus. Timers, payouts and transitions all freeze until this screen is active again.
            if (IsActive)
            {
                scale = this.ScreenManager.GraphicsDevice.Viewport.Height / 480;

                //if the stage is not being reset
                if (!DoubleVision.ResetGame)
                {
                    //not displaying win/lose message
                    if (!DoubleVision.GameWon && !DoubleVision.GameLost)
                    {
                        //constrain the bounds of the cursor
                        cursorPosition = Vector2.Clamp(cursorPosition, new Vector2(DoubleVision.fullScreen.Left, DoubleVision.fullScreen.Top), new Vector2(DoubleVision.fullScreen.Right, DoubleVision.fullScreen.Bottom));
                        // Both cursors stay inside the full screen, even player 2's while no
                        // second player is active.
                        cursor2Position = Vector2.Clamp(cursor2Position, new Vector2(DoubleVision.fullScreen.Left, DoubleVision.fullScreen.Top), new Vector2(DoubleVision.fullScreen.Right, DoubleVision.fullScreen.Bottom));

                        //keep track of total game time
                        gameTimer += (float)(elapsedTime / 1000.0);

                        // Only timed modes run the clock down. Freeplay can end only when every
                        // object has been found.
                        if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade || DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                        {
                            //ARCADE/PJ - timer counts down
                            if (RemainingTime > (0f))
                            {
                                // At 60 frames per second this takes about 0.0167 s per frame. The
                                // value can fall below 0 for one frame before the else branch pins
                                // it to 0.
                                RemainingTime -= (float)(elapsedTime / 1000.0);
                            }
                            else
                            {
                                RemainingTime = 0;
                            }
                        }

                        //if there any points to add, add them
                        if (PointsRemaining > 0)
                        {
                            if (PointATimer <= 0)
                            {
                                // Queued points are paid in steps so the score visibly counts up,
                                // one step every 0.1 s. From 1000 pending the step is 1000; a
                                // single 500 find pays as 100 ×5.
                                int increment = 1000;
                                if (PointsRemaining < 1000)
                                {
                                    increment = 100;
                                }

                                // The tests run in order, so the smallest matching step wins. 1000
                                // or more pays 1000, 101 to 999 pays 100, 21 to 100 pays 50, 6 to
                                // 20 pays 5, and 1 to 5 pays 1.
                                if (PointsRemaining <= 100)
                                {
                                    increment = 50;
                                }

                                if (PointsRemaining <= 20)
                                {
                                    increment = 5;
                                }

                                if (PointsRemaining <= 5)
                                {
                                    increment = 1;
                                }

                                // Paid points also feed bonusCounter, which grants an extra hint
                                // once it passes 16500.
                                players[0].Score += increment;
                                players[0].bonusCounter += increment;
                                PointsRemaining -= increment;
                                // The next step comes no sooner than 0.1 s later. A single step is
                                // paid per frame at most, whatever the frame length.
                                PointATimer = 0.10f;
                                if (DoubleVision.SoundON)
                                {
                                    DoubleVision.Sounds.PlaySound("click_3");
                                }
                            }
                            else
                            {
                                PointATimer -= (float)(elapsedTime / 1000.0);
                            }
                        }

                        //if there any points to deduct, deduct them
                        if (PointsToDeduct > 0)
                        {
                            if (PointDTimer <= 0)
                            {

                                // A 300-point miss drains as fourteen steps of 20. Once 20 remain
                                // it takes three steps of 5, then five steps of 1. Because 0.01 s
                                // is shorter than a frame, each step takes one frame, about 22
                                // frames in total.
                                int increment = 20;
                                if (PointsToDeduct <= 20)
                                {
                                    increment = 5;
                                }

                                if (PointsToDeduct <= 5)
                                {
                                    increment = 1;
                                }
                                players[0].bonusCounter -= increment;
                                players[0].Score -= increment;

                                PointsToDeduct -= increment;
                                PointDTimer = 0.01f;

                                if (DoubleVision.SoundON)
                                {
                                    // The deduction sound is skipped while a hint marker is
                                    // showing, so the 500-point hint deduction drains silently.
                                    if (HintTimer <= 0)
                                    {
                                        DoubleVision.Sounds.PlaySound("CollectEnergy");
                                    }
                                }
                            }
                            else
                            {
                                PointDTimer -= (float)(elapsedTime / 1000.0);
                            }

                            // The score is pinned at 0, since a step can be larger than what is
                            // left.
                            if (players[0].Score < 0)
                            {
                                players[0].Score = 0;
                            }

                            // Once bonusCounter is used up, the rest of the penalty is dropped, so
                            // deductions only eat into points earned toward the next free hint.
                            // bonusCounter itself can end a little below 0 because a step of 20
                            // may overshoot.
                            if (PointsToDeduct > 0)
                            {
                                if (players[0].bonusCounter <= 0)
                                {
                                    PointsToDeduct = 0;
                                }
                            }
                        }

                        // With no penalties, 33 finds of 500 bring bonusCounter to exactly 16500,
                        // which is not above the limit. The first 100 step of the 34th find makes
                        // 16600, so the counter restarts at 0 and the rest of that find counts
                        // toward the next hint. A hint is granted only while the player holds
                        // fewer than 3.
                        if (players[0].bonusCounter > 16500)
                        {
                            players[0].bonusCounter = 0;
                            if (players[0].RemainingHints < 3)
                            {
                                players[0].RemainingHints++;
                                if (DoubleVision.SoundON)
                                {
                                    DoubleVision.Sounds.PlaySound("Gem");
                                }
                            }
                        }

                        // A 30-second miss penalty removes one second per frame, since 0.01 s is
                        // shorter than a frame. At 60 frames per second that takes about half a
                        // second, on top of the normal countdown.
                        if (TimeToDeduct > 0)
                        {
                            if (TimeDTimer <= 0)
                            {
                                TimeToDeduct -= 1;
                                RemainingTime -= 1;
                                TimeDTimer = 0.01f;
                                if (DoubleVision.SoundON)
                                {
                                    DoubleVision.Sounds.PlaySound("CollectEnergy");
                                }
                            }
                            else
                            {
                                TimeDTimer -= (float)(elapsedTime / 1000.0);
                            }

                            // Penalties may overshoot the clock, so it is pinned at 0 and the loss
                            // check below fires on the same frame.
                            if (RemainingTime < 0f)
                            {
                                RemainingTime = 0;
                            }

                        }

                        // When a hint expires, its location is forgotten too, so the next hint
                        // draws a fresh random object.
                        if (ShowAHint)
                        {
                            if (HintTimer <= 0)
                            {
                                ShowAHint = false;
                                HintLocated = false;
                                if (DoubleVision.SoundON)
                                {
                                    DoubleVision.Sounds.PlaySound("click_3");
                                }
                            }
                            else
                            {
                                HintTimer -= (float)(elapsedTime / 1000.0);
                            }
                        }

                        //if there are no MORE objects for the player to find - FORCE WIN
                        if (PointsToDeduct == 0 && PointsRemaining == 0 && DoubleVision.currentLevel.Coords != null && DoubleVision.currentLevel.Coords.Count == 0 && foundCoords.Count > 0)
                        {
                            // A stage is won only when both point queues are empty, every
                            // rectangle has been removed from the level and at least one object
                            // was found. The last condition stops a level whose list is empty from
                            // the start, or not yet filled, from winning at once.
                            DoubleVision.GameWon = true;

                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade || DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                // Leftover time becomes a bonus of 10 points per second. With 87.6
                                // s left, (int)876.0 gives 876 points, which the GameWon branch
                                // below pays out while the clock visibly runs down.
                                PointsRemaining += (int)(10 * RemainingTime);
                            }
                        }

                        // Time has run out in Arcade or PuzzleJunk. The stage is lost, and every
                        // object still in the level is copied into missedCoords so Draw can show
                        // it in red. This block runs once, because GameLost keeps the enclosing
                        // block from running again.
                        if (RemainingTime <= 0 && DoubleVision.currentGameMode != DoubleVision.game_mode.Freeplay)
                        {
                            DoubleVision.GameLost = true;
                            WaitForMeTimer = 2f;

                            if (missedCoords == null)
                            {
                                missedCoords = new List<Rectangle>();
                            }
                            foreach (Rectangle R in DoubleVision.currentLevel.Coords)
                            {
                                missedCoords.Add(R);
                            }
                        }
                    }

                    // The loss plays out over several frames. First the 2-second display counts
                    // down. On the frame it drops below 0 it is pinned to 0 and both box lists are
                    // cleared. On a later frame at exactly 0, either a continue is offered
                    // (GamePaused ensures the menu is added once), or the lose screen is added and
                    // the timer set to -1.
                    if (DoubleVision.GameLost)
                    {
                        if (WaitForMeTimer > 0)
                        {
                            WaitForMeTimer -= (float)(elapsedTime / 1000.0);
                            if (WaitForMeTimer < 0)
                            {
                                WaitForMeTimer = 0;
                                missedCoords.Clear();
                                foundCoords.Clear();
                            }
                        }
                        else if (WaitForMeTimer == 0f)
                        {
                            if (players[0].continues > 0)
                            {
                                if (!DoubleVision.GamePaused)
                                {
                                    DoubleVision.GamePaused = true;
                                    ScreenManager.AddScreen(new ContinueMenuScreen(), DoubleVision.controllingPlayer[0]);
                                }
                            }
                            else
                            {
                                ScreenManager.AddScreen(new LoseMenuScreen("You lose!!!"), DoubleVision.controllingPlayer[0]);
                                WaitForMeTimer = -1.0f;
                            }

                        }
                    }

                    if (DoubleVision.GameWon)
                    {
                        // While the win bonus is pending, the clock and the bonus are drained
                        // together, one step of each every 0.1 s. When nothing is pending, the
                        // else branch closes the stage.
                        if (PointsRemaining > 0)
                        {
                            if (players.Count > 0)
                            {
                                if (PointsRemaining > 0)
                                {
                                    if (PointATimer <= 0)
                                    {
                                        // The clock step depends on the seconds left: above 100
                                        // takes 100, 51 to 100 takes 50, 21 to 50 takes 20, 6 to
                                        // 20 takes 5, and 0 to 5 takes 1. This count-down is only
                                        // for show, since the bonus was fixed when the win was
                                        // declared.
                                        int increment = 100;

                                        if (RemainingTime <= 100)
                                        {
                                            increment = 50;
                                        }

                                        if (RemainingTime <= 50)
                                        {
                                            increment = 20;
                                        }

                                        if (RemainingTime <= 20)
                                        {
                                            increment = 5;
                                        }

                                        if (RemainingTime <= 5)
                                        {
                                            increment = 1;
                                        }

                                        RemainingTime -= increment;

                                        if (RemainingTime < 0)
                                        {
                                            RemainingTime = 0;
                                        }

                                        // The point step depends on the points pending: above 100
                                        // pays 100, 51 to 100 pays 50, 21 to 50 pays 20, 6 to 20
                                        // pays 5, and 1 to 5 pays 1. An 876 bonus pays eight steps
                                        // of 100 down to 76, then 50 to 26, 20 to 6, 5 to 1 and 1
                                        // to 0. That is twelve steps, taking at least 1.2 s.
                                        increment = 100;

                                        if (PointsRemaining <= 100)
                                        {
                                            increment = 50;
                                        }

                                        if (PointsRemaining <= 50)
                                        {
                                            increment = 20;
                                        }

                                        if (PointsRemaining <= 20)
                                        {
                                            increment = 5;
                                        }

                                        if (PointsRemaining <= 5)
                                        {
                                            increment = 1;
                                        }

                                        players[0].bonusCounter += increment;
                                        players[0].Score += increment;
                                        PointsRemaining -= increment;
                                        PointATimer = 0.10f;
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("click_3");
                                        }
                                    }
                                    else
                                    {
                                        PointATimer -= (float)(elapsedTime / 1000.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Nothing is left to pay. The finished picture starts shrinking out,
                            // ImageSet is cleared so Draw hides the HUD, and ResetGame makes the
                            // next Update call resetGame. GameWon stays set so that resetGame can
                            // count the win.
                            bgTransitioning = true;
                            bgTransitionOn = false;
                            previousImageSet = ImageSet;
                            ImageSet = null;

                            DoubleVision.ResetGame = true;

                            // The level number is raised before resetGame compares it with the
                            // mode's cap and before GetNewLevel uses it to pick a difficulty.
                            DoubleVision.currentLevelNumber++;
                            if (DoubleVision.SoundON)
                            {
                                DoubleVision.Sounds.PlaySound("dv_winStage");
                            }


                        }
                    }
                }
                else
                {
                    // This branch runs on every frame while ResetGame is set. resetGame clears the
                    // flag, so a stage is built once, but only after the level list has some
                    // entries.
                    bool completedLevelTrial = false;
                    // In a trial build, reaching the level with index 5 adds the purchase screen
                    // before the next stage is built.
                    if (DoubleVision.currentLevelNumber >= 5)
                    {
                        completedLevelTrial = true;
                    }

                    if (Guide.IsTrialMode)
                    {
                        if (!completedLevelTrial)
                        {
                            if (DoubleVision.allLevels.Count > 0)
                            {
                                resetGame();
                            }
                        }
                        else
                        {
                            //display buy dialog
                            ScreenManager.AddScreen(new SellScreen(), DoubleVision.controllingPlayer[0]);

                            if (DoubleVision.allLevels.Count > 0)
                            {
                                resetGame();
                            }

                        }
                    }
                    else
                    {
                        if (DoubleVision.allLevels.Count > 0)
                        {
                            resetGame();
                        }
                    }
                }

                // Hover tests and the presence update run only when no picture transition is in
                // progress.
                if (!bgTransitioning)
                {
                    DoubleVision.SetPresence(GamerPresenceMode.SinglePlayer);

                    CursorOverObject = false;
                    CursorOverHint = false;

                    //detect clicking over objects
                    if (cursorPosition.X > imageRectangleDestination.Left && cursorPosition.X < imageRectangleDestination.Right &&
                        cursorPosition.Y > imageRectangleDestination.Top && cursorPosition.Y < imageRectangleDestination.Bottom)
                    {
                        // Each level rectangle is moved by the picture's screen offset before the
                        // cursor's top-left point is tested against it. Every comparison is
                        // strict, so a cursor exactly on an edge does not count.
                        if (DoubleVision.currentLevel.Coords != null)
                        {
                            foreach (Rectangle R in DoubleVision.currentLevel.Coords)
                            {
                                Rectangle R2 = new Rectangle(R.Left + imageRectangleDestination.Left, R.Top + imageRectangleDestination.Top, R.Width, R.Height);

                                if (cursorPosition.X > (R2.Left) && cursorPosition.X < (R2.Right) &&
                                    cursorPosition.Y > (R2.Top) && cursorPosition.Y < (R2.Bottom))
                                {
                                    CursorOverObject = true;

                                    // The cursor is on the left half when it lies left of the
                                    // picture's vertical midline, which is Left + 512.
                                    bool leftSide = false;
                                    if (cursorPosition.X < (imageRectangleDestination.Left + (imageRectangleDestination.Width / 2)))
                                    {
                                        leftSide = true;
                                    }

                                    // The half decides where the twin lies. A hit at picture x 100
                                    // in the left half has its twin at 612, and a hit at 700 in
                                    // the right half has its twin at 188.
                                    float offset = 512f;
                                    if (!leftSide)
                                    {
                                        offset *= -1f;
                                    }

                                    //alter the rectangles according to offset
                                    Rectangle R3 = new Rectangle((int)(R.X + offset), R.Y, R.Width, R.Height);

                                    // Both rectangles must appear in Coords exactly as built here,
                                    // or HandleInput's Remove calls will miss them. Outside
                                    // PuzzleJunk the level data therefore holds each object twice,
                                    // 512 pixels apart. PuzzleJunk objects exist once, so the twin
                                    // becomes the empty Rectangle marker.
                                    if (leftSide)
                                    {
                                        //determine which picture has been selected
                                        //determine which colision rectangle is associated with that symbol
                                        colRectLeft = R;
                                        if (DoubleVision.currentLevel.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                                        {
                                            colRectRight = R3;
                                        }
                                        else
                                        {
                                            colRectRight = new Rectangle();
                                        }
                                        // The first rectangle containing the cursor wins; any
                                        // overlapping rectangle later in the list is not tested.
                                        break;
                                    }
                                    else
                                    {
                                        //determine which picture has been selected
                                        //determine which colision rectangle is associated with that symbol
                                        if (DoubleVision.currentLevel.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                                        {
                                            colRectLeft = R3;
                                        }
                                        else
                                        {
                                            colRectLeft = new Rectangle();
                                        }
                                        colRectRight = R;
                                        break;
                                    }
                                }
                            }
                        }
                    }


                    // The hint test needs the list built by resetGame. Before then, and when no
                    // hints remain, CursorOverHint stays false.
                    if (players.Count > 0)
                    {
                        //player must have atleast 1 hint
                        if (players[0].RemainingHints > 0)
                        {
                            //detect clicking over hints button
                            float x = imageRectangleDestination.Width / 2;
                            x += imageRectangleDestination.Left + 64;
                            //offset X for the string "Hints: "
                            x += DoubleVision.Font_Large.MeasureString("Hints: ").X;

                            // The hit box is rebuilt each frame to cover the icons Draw places
                            // after the "Hints: " label. It starts at the picture's centre plus 64
                            // plus the label's width, spans half a HintIcon width per remaining
                            // hint, and is one Font_Large line tall. Any change to that HUD layout
                            // in Draw needs the same change here and in player 2's copy.
                            Rectangle HintBoundingBox = new Rectangle((int)x, imageRectangleDestination.Bottom, players[0].RemainingHints * (HintIcon.Width / 2), (int)DoubleVision.Font_Large.MeasureString("A").Y);
                            if (cursorPosition.X > HintBoundingBox.Left && cursorPosition.X < HintBoundingBox.Right &&
                                cursorPosition.Y > HintBoundingBox.Top && cursorPosition.Y < HintBoundingBox.Bottom)
                            {
                                CursorOverHint = true;
                            }

                        }
                    }

                    //Player 2
                    Cursor2OverObject = false;
                    // Player 2's hover tests repeat player 1's steps with cursor2Position and the
                    // second set of fields. They run only in Freeplay with a second player active.
                    Cursor2OverHint = false;

                    //detect clicking over objects
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
                    {
                        if (player2active)
                        {
                            if (cursor2Position.X > imageRectangleDestination.Left && cursor2Position.X < imageRectangleDestination.Right &&
                                cursor2Position.Y > imageRectangleDestination.Top && cursor2Position.Y < imageRectangleDestination.Bottom)
                            {
                                if (DoubleVision.currentLevel.Coords != null)
                                {
                                    foreach (Rectangle R in DoubleVision.currentLevel.Coords)
                                    {
                                        Rectangle R2 = new Rectangle(R.Left + imageRectangleDestination.Left, R.Top + imageRectangleDestination.Top, R.Width, R.Height);

                                        if (cursor2Position.X > (R2.Left) && cursor2Position.X < (R2.Right) &&
                                            cursor2Position.Y > (R2.Top) && cursor2Position.Y < (R2.Bottom))
                                        {
                                            Cursor2OverObject = true;

                                            bool leftSide = false;
                                            if (cursor2Position.X < (imageRectangleDestination.Left + (imageRectangleDestination.Width / 2)))
                                            {
                                                leftSide = true;
                                            }

                                            float offset = 512f;
                                            if (!leftSide)
                                            {
                                                offset *= -1f;
                                            }

                                            //alter the rectangles according to offset
                                            Rectangle R3 = new Rectangle((int)(R.X + offset), R.Y, R.Width, R.Height);

                                            if (leftSide)
                                            {
                                                //determine which picture has been selected
                                                //determine which colision rectangle is associated with that symbol
                                                colRectLeft2 = R;
                                                if (DoubleVision.currentLevel.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                                                {
                                                    colRectRight2 = R3;
                                                }
                                                else
                                                {
                                                    colRectRight2 = new Rectangle();
                                                }
                                                break;
                                            }
                                            else
                                            {
                                                //determine which picture has been selected
                                                //determine which colision rectangle is associated with that symbol
                                                if (DoubleVision.currentLevel.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                                                {
                                                    colRectLeft2 = R3;
                                                }
                                                else
                                                {
                                                    colRectLeft2 = new Rectangle();
                                                }
                                                colRectRight2 = R;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }


                            // Player 2 tests the same hint area, sized from players[0]'s hint
                            // count, because hints are a single shared pool.
                            if (players.Count > 0)
                            {
                                //player must have atleast 1 hint
                                if (players[0].RemainingHints > 0)
                                {
                                    //detect clicking over hints button
                                    float x = imageRectangleDestination.Width / 2;
                                    x += imageRectangleDestination.Left + 64;
                                    //offset X for the string "Hints: "
                                    x += DoubleVision.Font_Large.MeasureString("Hints: ").X;
                                    Rectangle HintBoundingBox = new Rectangle((int)x, imageRectangleDestination.Bottom, players[0].RemainingHints * (HintIcon.Width / 2), (int)DoubleVision.Font_Large.MeasureString("A").Y);
                                    if (cursor2Position.X > HintBoundingBox.Left && cursor2Position.X < HintBoundingBox.Right &&
                                        cursor2Position.Y > HintBoundingBox.Top && cursor2Position.Y < HintBoundingBox.Bottom)
                                    {
                                        Cursor2OverHint = true;
                                    }

                                }
                            }

                        }
                    }
                }
                else
                {
                    // The transition waits until no award, level or score load or save is pending
                    // and the new stage's music is ready, so the new picture does not grow in
                    // during that work.
                    if (!DoubleVision.AwardsSaveRequested && !DoubleVision.AwardsLoadRequested && !DoubleVision.LevelLoadRequested && !DoubleVision.ScoreLoadRequested && !DoubleVision.ScoreSaveRequested)
                    {
                        if (DoubleVision.MusicReady == true)
                        {
                            // elapsedTime is in milliseconds, so multiplying by 0.001 gives
                            // seconds. A 16.7 ms frame moves the scale by about 0.0167.
                            float Duration = 0.001f * (float)elapsedTime;

                            if (bgTransitionOn)
                            {
                                bgScale += Duration;
                            }

                            if (!bgTransitionOn)
                            {
                                bgScale -= Duration;
                            }

                            bgScale = MathHelper.Clamp(bgScale, 0f, 1f);

                            // After clamping, reaching 0 switches from shrinking the old picture
                            // to growing the new one. Reaching 1 ends the transition, which turns
                            // the hover tests back on.
                            if (bgScale == 0f)
                            {
                                bgTransitionOn = true;
                            }
                            if (bgScale == 1f)
                            {
                                bgTransitioning = false;
                            }
                        }
                    }
                }
            }

            // The base screen runs its own fade-in and fade-out handling after the gameplay logic.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // While a controller is disconnected, the whole scene is skipped and only the notice
            // at the end of this method is drawn.
            if (DoubleVision.disconnectDetected)
            {

            }
            else
            {
                //fade out the screen to black whenever its TransitionOn is not zero
                if (TransitionPosition > 0)
                {
                    // During the screen's own fade, the back buffer is darkened by the inverse of
                    // TransitionAlpha.
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }

                GraphicsDevice device = ScreenManager.GraphicsDevice;
                device.Clear(Color.Black);

                spriteBatch.Begin();

                //draw background
                spriteBatch.Draw(Backgrounds[CurrentBackground], DoubleVision.fullScreen, Color.White);

                // The loading text is drawn every frame beneath the picture, with a black shadow 2
                // px up and to the left. It shows through whenever the picture is scaled down or
                // absent.
                Vector2 stringSize = DoubleVision.Font_Large.MeasureString("Loading images...");
                spriteBatch.DrawString(DoubleVision.Font_Large, "Loading images...", new Vector2(DoubleVision.fullScreen.Width / 2 - (stringSize.X / 2), DoubleVision.fullScreen.Height / 2 - (stringSize.Y / 2)) + new Vector2(-2f, -2f), Color.Black);
                spriteBatch.DrawString(DoubleVision.Font_Large, "Loading images...", new Vector2(DoubleVision.fullScreen.Width / 2 - (stringSize.X / 2), DoubleVision.fullScreen.Height / 2 - (stringSize.Y / 2)), Color.White);

                // While shrinking, the old picture is drawn; while growing and afterwards, the
                // current one. Both are centred on the full screen with origin (512, 256). At
                // scale 1 a picture covers imageRectangleDestination only when the safe area is
                // centred in the full screen, and the hit tests depend on that.
                if (!bgTransitionOn)
                {
                    if (previousImageSet != null && !previousImageSet.IsDisposed)
                    {
                        spriteBatch.Draw(previousImageSet, new Vector2(DoubleVision.fullScreen.Width / 2, DoubleVision.fullScreen.Height / 2), imageRectangleSource, Color.White, 0f, new Vector2(512f, 256f), bgScale, SpriteEffects.None, 0f);
                    }

                }
                else
                {

                    if (ImageSet != null && !ImageSet.IsDisposed)
                    {
                        spriteBatch.Draw(ImageSet, new Vector2(DoubleVision.fullScreen.Width / 2, DoubleVision.fullScreen.Height / 2), imageRectangleSource, Color.White, 0f, new Vector2(512f, 256f), bgScale, SpriteEffects.None, 0f);
                    }
                }

                //image set not loaded...
                if (ImageSet == null || ImageSet.IsDisposed)
                {
                    // With no current picture, the boxes, hint, HUD and cursors are not drawn.
                    spriteBatch.End();
                    return;
                }

                //display correct selections
                if (missedCoords != null)
                {
                    foreach (Rectangle R in missedCoords)
                    {
                        Rectangle R2 = new Rectangle(R.Left + imageRectangleDestination.Left, R.Top + imageRectangleDestination.Top, R.Width, R.Height);
                        Vector2 center = new Vector2(R2.Left + (R2.Width / 2), R2.Top + (R2.Height / 2));

                        // Boxes narrower or shorter than 60 px are widened about their centre so
                        // small objects still get a visible mark. A 30×80 box at x 100 has its
                        // centre at 115, so it becomes 60 wide starting at x 85, and its height is
                        // unchanged.
                        int MinimumHitBoxSize = 60;
                        if (R2.Width < MinimumHitBoxSize)
                        {
                            R2.Width = MinimumHitBoxSize;
                            R2.X = (int)center.X - (MinimumHitBoxSize / 2);
                        }

                        if (R2.Height < MinimumHitBoxSize)
                        {
                            R2.Height = MinimumHitBoxSize;
                            R2.Y = (int)center.Y - (MinimumHitBoxSize / 2);
                        }
                        spriteBatch.Draw(selectedTexture, R2, Color.Red);
                    }
                }

                if (foundCoords != null)
                {
                    // Found objects are outlined in white, one box per half, with the same
                    // 60-pixel minimum as the missed boxes.
                    foreach (Rectangle R in foundCoords)
                    {
                        Rectangle R2 = new Rectangle(R.Left + imageRectangleDestination.Left, R.Top + imageRectangleDestination.Top, R.Width, R.Height);
                        Vector2 center = new Vector2(R2.Left + (R2.Width / 2), R2.Top + (R2.Height / 2));

                        int MinimumHitBoxSize = 60;
                        if (R2.Width < MinimumHitBoxSize)
                        {
                            R2.Width = MinimumHitBoxSize;
                            R2.X = (int)center.X - (MinimumHitBoxSize / 2);
                        }

                        if (R2.Height < MinimumHitBoxSize)
                        {
                            R2.Height = MinimumHitBoxSize;
                            R2.Y = (int)center.Y - (MinimumHitBoxSize / 2);
                        }
                        spriteBatch.Draw(selectedTexture, R2, Color.White);
                    }
                }

                // Setting this to true overlays every remaining hit rectangle with the HitBox
                // texture, in screen position.
                bool showCollisionBoxes = false;
                //show collision boxes
                if (DoubleVision.currentLevel.Coords != null)
                {
                    if (showCollisionBoxes)
                    {
                        foreach (Rectangle R in DoubleVision.currentLevel.Coords)
                        {
                            Rectangle R2 = new Rectangle(R.Left + imageRectangleDestination.Left, R.Top + imageRectangleDestination.Top, R.Width, R.Height);
                            spriteBatch.Draw(collisionBoxTexture, R2, Color.White);
                        }
                    }
                }

                //Draw a really cool hint - using hintLocation and texture.
                if (ShowAHint)
                {
                    // The hint target is chosen once per hint. An index is drawn at random from
                    // the remaining level rectangles, and if it matches a found rectangle the pick
                    // is dropped and redrawn on the next frame. The icon itself appears from the
                    // frame after a valid pick.
                    if (!HintLocated)
                    {
                        //calculate a randomly generated hint location, but dont select the coordinates of a found object...
                        Random r = new Random();
                        int selectedObject = r.Next(0, DoubleVision.currentLevel.Coords.Count);
                        bool selectionValid = true;
                        foreach (Rectangle R in foundCoords)
                        {
                            if (R == DoubleVision.currentLevel.Coords[selectedObject])
                            {
                                selectionValid = false;
                                break;
                            }
                        }

                        //found a valid spot to draw the hints
                        if (selectionValid)
                        {
                            // The icon is centred on the object's centre in screen pixels. An
                            // object at (200, 100) sized 40×20, in a picture at (128, 104), has
                            // its centre at (348, 214), and the icon's corner is that point minus
                            // half the icon's size.
                            HintLocation = new Vector2(DoubleVision.currentLevel.Coords[selectedObject].Left + (DoubleVision.currentLevel.Coords[selectedObject].Width / 2), DoubleVision.currentLevel.Coords[selectedObject].Top + (DoubleVision.currentLevel.Coords[selectedObject].Height / 2));
                            //Offset from red box to a constant
                            HintLocation.X += imageRectangleDestination.Left;
                            HintLocation.Y += imageRectangleDestination.Top;
                            //Center the cross graphic on that point
                            HintLocation.X -= (HintIcon.Width / 2);
                            HintLocation.Y -= (HintIcon.Height / 2);

                            HintLocated = true;
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(HintIcon, HintLocation, Color.White);
                    }
                }


                #region Particle System
                #endregion

                // Height of one Font_Large line, used to place the clock row just above the
                // picture.
                float textHeight = DoubleVision.Font_Large.MeasureString("A").Y;

                //display the non-easy stuffz.....
                #region
                /********************************/
                //display top-center high score
                if (DoubleVision.currentGameMode != DoubleVision.game_mode.Freeplay)
                {
                    // Outside Freeplay the top score shows whichever is higher, the stored top
                    // score or the live score.
                    int displayScore = DoubleVision.TopScore;
                    if (players.Count > 0)
                    {
                        if (players[0].Score > displayScore)
                        {
                            displayScore = players[0].Score;
                        }
                    }

                    // Trial builds always show a top score of 0.
                    string message = String.Format("TOP - {0:00000000}", (Guide.IsTrialMode ? 0 : (displayScore)));
                    Vector2 valsPosition = centerString(message);
                    valsPosition.Y = imageRectangleDestination.Top;
                    spriteBatch.DrawString(DoubleVision.Font_Hud_Small, message, valsPosition + new Vector2(2f, 2f), Color.Black);
                    spriteBatch.DrawString(DoubleVision.Font_Hud_Small, message, valsPosition, Color.White);

                }

                //display top-left level number
                {
                    // The zero-based level number is shown one-based and zero-padded, so index 4
                    // reads "LEVEL: 005".
                    string message = String.Format("LEVEL: {0:000}", DoubleVision.currentLevelNumber + 1);
                    Vector2 valsPosition = new Vector2(imageRectangleDestination.Left, imageRectangleDestination.Top);
                    spriteBatch.DrawString(DoubleVision.Font_Hud_Small, message, valsPosition + new Vector2(-2f, -2f), Color.Black);
                    spriteBatch.DrawString(DoubleVision.Font_Hud_Small, message, valsPosition, Color.White);
                }

                //display top-center number of seconds remaining
                if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade || DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                {
                    // The placeholder "000" is measured only to centre the timer icon above the
                    // clock.
                    string message = String.Format("{0:000}", 0);
                    Vector2 valsPosition = centerString(message);
                    valsPosition.Y = imageRectangleDestination.Top - textHeight;

                    spriteBatch.Draw(TimerIcon, new Vector2(valsPosition.X - (TimerIcon.Width / 2), valsPosition.Y - 8), Color.White);

                    Color timerColor = Color.White;
                    if (TimeToDeduct > 0)
                    {
                        timerColor = Color.Red;
                    }

                    // The clock shows whole seconds by truncation, so 9.9 s reads "009".
                    string message1 = String.Format("{0:000}", (int)(RemainingTime));
                    Vector2 valsPosition1 = centerString(message1);
                    valsPosition1.X -= 3.5f;
                    valsPosition1.Y = imageRectangleDestination.Top - textHeight;

                    // Below the limit (45 s in Arcade, 10 s in PuzzleJunk), the clock shakes. Its
                    // white shadow moves by a random 1 or 2 px each frame, and the digits turn
                    // red, or lime green during the win count-down.
                    int numberLimit = 45;
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade)
                    {
                        numberLimit = 45;
                    }

                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                    {
                        numberLimit = 10;
                    }

                    if (RemainingTime > numberLimit)
                    {
                        spriteBatch.DrawString(DoubleVision.Font_Large, message1, valsPosition1 + new Vector2(2f, 2f), Color.DarkGray);
                        spriteBatch.DrawString(DoubleVision.Font_Large, message1, valsPosition1, timerColor);
                    }
                    else
                    {
                        spriteBatch.DrawString(DoubleVision.Font_Large, message1, valsPosition1 + new Vector2(random.Next(1, 3), random.Next(1, 3)), Color.White);
                        spriteBatch.DrawString(DoubleVision.Font_Large, message1, valsPosition1, (DoubleVision.GameWon ? Color.LimeGreen : Color.Red));
                    }
                }


                //display player 1 picture and name
                if (DoubleVision.playerPic != null)
                {
                    // With two players, player 1's picture moves 64 px right. The 64 px picture
                    // sits 3 px above the play picture, the name starts 72 px to its right, and
                    // the find count sits 96 px to its left.
                    Vector2 valsPosition = new Vector2(player2active ? imageRectangleDestination.Left + 64 : imageRectangleDestination.Left, imageRectangleDestination.Top - 64 - 3);
                    //draw gamertag picture
                    if (DoubleVision.playerPic[0] != null)
                    {
                        spriteBatch.Draw(DoubleVision.playerPic[0], valsPosition, Color.White);
                    }

                    spriteBatch.DrawString(DoubleVision.Font_Menu, DoubleVision.playerName[0], new Vector2(valsPosition.X + 64 + 8, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3) + new Vector2(-2f, -2f), Color.Black);
                    spriteBatch.DrawString(DoubleVision.Font_Menu, DoubleVision.playerName[0], new Vector2(valsPosition.X + 64 + 8, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3), Color.White);
                    //draw points won during that session
                    if (player2active)
                    {
                        spriteBatch.DrawString(DoubleVision.Font_Menu, String.Format("{0:000}", p1Count), new Vector2(valsPosition.X - 96, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3) + new Vector2(-2f, -2f), Color.Black);
                        spriteBatch.DrawString(DoubleVision.Font_Menu, String.Format("{0:000}", p1Count), new Vector2(valsPosition.X - 96, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3), Color.White);
                    }
                }

                if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay && !player2active)
                {
                    //pulse the starter text...
                    var totalSeconds = gameTime.TotalGameTime.TotalSeconds;
                    // sin(6t)+1 runs from 0 to 2, so the text scale swings between 1.0 and 0.8
                    // roughly once a second (a period of 2π/6, about 1.05 s), scaling about the
                    // text's centre.
                    float pulseValue = (float)Math.Sin(totalSeconds * 6) + 1;
                    float pulseValue2 = 1.0f - (pulseValue * 0.1f);

                    Vector2 origin = DoubleVision.Font_Menu.MeasureString("PRESS START") * new Vector2(0.5f, 0.5f);
                    Vector2 position = new Vector2(imageRectangleDestination.Width / 2 + imageRectangleDestination.Left + (imageRectangleDestination.Width / 4), (imageRectangleDestination.Top - 72) + origin.Y);

                    spriteBatch.DrawString(DoubleVision.Font_Menu, "PRESS START", position + new Vector2(-2f, -2f), Color.Black, 0f, origin, pulseValue2, SpriteEffects.None, 0);
                    spriteBatch.DrawString(DoubleVision.Font_Menu, "PRESS START", position, Color.White, 0f, origin, pulseValue2, SpriteEffects.None, 0);
                }
                else if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay && player2active)
                {
                    // Player 2's picture and name sit over the right half of the play picture,
                    // starting 64 px past the midline.
                    Vector2 valsPosition = new Vector2(imageRectangleDestination.Width / 2 + imageRectangleDestination.Left + 64, imageRectangleDestination.Top - 64 - 3);
                    //draw gamertag picture
                    if (DoubleVision.playerPic[1] != null)
                    {
                        spriteBatch.Draw(DoubleVision.playerPic[1], valsPosition, Color.White);
                    }

                    // The name moves 96 px right only when a gamer picture is drawn; otherwise it
                    // starts where the picture would be.
                    int offset = 0;
                    if (DoubleVision.playerPic[1] != null)
                    {
                        offset = 96;
                    }
                    spriteBatch.DrawString(DoubleVision.Font_Menu, DoubleVision.playerName[1], new Vector2(valsPosition.X + offset, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3) + new Vector2(-2f, -2f), Color.Black);
                    spriteBatch.DrawString(DoubleVision.Font_Menu, DoubleVision.playerName[1], new Vector2(valsPosition.X + offset, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3), Color.White);
                    //draw points won during that session
                    if (player2active)
                    {
                        spriteBatch.DrawString(DoubleVision.Font_Menu, String.Format("{0:000}", p2Count), new Vector2(valsPosition.X - 96, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3) + new Vector2(-2f, -2f), Color.Black);
                        spriteBatch.DrawString(DoubleVision.Font_Menu, String.Format("{0:000}", p2Count), new Vector2(valsPosition.X - 96, imageRectangleDestination.Top - DoubleVision.Font_Menu.MeasureString("A").Y - 3), Color.White);
                    }

                }


                //in Freeplay there is no score - so don't show...
                if (DoubleVision.currentGameMode != DoubleVision.game_mode.Freeplay)
                {
                    if (players.Count > 0)
                    {
                        //'biting the worm' when points are removed - black outline
                        Color pointHudColor = Color.White;
                        // The score turns green while points are being added and red while
                        // deductions run, with red winning when both are pending; otherwise it is
                        // white. The outline is white only when the score is green.
                        if (PointsRemaining > 0)
                        {
                            pointHudColor = Color.LimeGreen;
                        }

                        if (PointsToDeduct > 0)
                        {
                            pointHudColor = Color.Red;
                        }

                        Color pointHudOColor = Color.Black;
                        if (pointHudColor == Color.LimeGreen)
                        {
                            pointHudOColor = Color.White;
                        }

                        string message = String.Format("Points: {0:00000000}", players[0].Score);
                        Vector2 valsPosition = new Vector2(imageRectangleDestination.Left, imageRectangleDestination.Bottom);
                        spriteBatch.DrawString(DoubleVision.Font_Large, message, valsPosition + new Vector2(2f, 2f), pointHudOColor);
                        spriteBatch.DrawString(DoubleVision.Font_Large, message, valsPosition, pointHudColor);
                    }
                }

                //display low-bottom-right hints
                if (DoubleVision.currentGameMode != DoubleVision.game_mode.PuzzleJunk)
                {
                    // Hints are shown outside PuzzleJunk. Each remaining hint is the 128×128
                    // HintIconButton cell drawn at half scale, spaced half a HintIcon width apart,
                    // from the same origin that Update uses for the hint hit box.
                    Vector2 valsPosition = new Vector2(imageRectangleDestination.Width / 2 + imageRectangleDestination.Left + 64, imageRectangleDestination.Bottom);

                    spriteBatch.DrawString(DoubleVision.Font_Large, "Hints: ", valsPosition + new Vector2(2f, 2f), Color.Black);
                    spriteBatch.DrawString(DoubleVision.Font_Large, "Hints: ", valsPosition, Color.White);

                    //offset the number of hints
                    if (players.Count > 0)
                    {
                        float x = imageRectangleDestination.Width / 2 + imageRectangleDestination.Left;
                        //offset X for the string "Hints: "
                        x += DoubleVision.Font_Large.MeasureString("Hints: ").X + 64;

                        for (int i = 0; i < players[0].RemainingHints; i++)
                        {
                            Vector2 iconPosition = new Vector2(x + (i * (HintIcon.Width / 2)), imageRectangleDestination.Bottom);
                            spriteBatch.Draw(HintIconButton, iconPosition + new Vector2(2f, 2f), new Rectangle(0, 0, 128, 128), Color.Black, 0f, new Vector2(), 0.5f, SpriteEffects.None, 0);
                            spriteBatch.Draw(HintIconButton, iconPosition, new Rectangle(0, 0, 128, 128), Color.White, 0f, new Vector2(), 0.5f, SpriteEffects.None, 0);
                        }
                    }
                }

                //draw cursors
                spriteBatch.Draw(Cursor, cursorPosition, Color.White);
                // The second cursor is drawn only in two-player Freeplay, the same condition under
                // which Update tests its hover.
                if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay && player2active)
                {
                    spriteBatch.Draw(Cursor2, cursor2Position, Color.White);
                }

                spriteBatch.End();
                /********************************/
                #endregion
            }

            if (DoubleVision.disconnectDetected)
            {
                // The notice is drawn after a full clear to black, as two yellow lines centred
                // across the screen, placed one and two line spacings below a point 256 px above
                // the safe area's bottom.
                String noticeString1 = "The controller is disconnected!";
                String noticeString2 = "Reconnect to continue.";

                Vector2 noticeVectorPosition1 = centerString(noticeString1, DoubleVision.Font_Large);
                Vector2 noticeVectorPosition2 = centerString(noticeString2, DoubleVision.Font_Large);

                noticeVectorPosition1.Y = DoubleVision.safeBounds.Bottom - 256 + DoubleVision.Font_Large.LineSpacing;
                noticeVectorPosition2.Y = DoubleVision.safeBounds.Bottom - 256 + DoubleVision.Font_Large.LineSpacing * 2;

                //Black Background
                ScreenManager.GraphicsDevice.Clear(Color.Black);

                spriteBatch.Begin();

                //Disconnect Notice: sting 1
                spriteBatch.DrawString(
                        DoubleVision.Font_Large, noticeString1,
                        noticeVectorPosition1, Color.Yellow, 0,
                        new Vector2(0, 0), 1, SpriteEffects.None, 0);

                //Disconnect Notice: String 2
                spriteBatch.DrawString(
                        DoubleVision.Font_Large, noticeString2,
                        noticeVectorPosition2, Color.Yellow, 0,
                        new Vector2(0, 0), 1, SpriteEffects.None, 0);

                spriteBatch.End();
            }
        }

        private string getFileName(string szPath)
        {
            // Returns the text after the last backslash, so Levels\beach.png gives beach.png. A
            // path without backslashes comes back whole.
            String[] splitString = szPath.Split('\\');

            return splitString[splitString.Length - 1];
        }


        /// <summary>
        /// Called by Update once per stage change. It places the cursors, applies end-of-mode
        /// checks and win counts, clears stage state, rebuilds the player list with every stat
        /// carried over, and then either shows the end screens or loads music, rectangles and the
        /// picture for the next level. GameWon must still be set on entry, because the win counters
        /// read it before it is cleared.
        /// </summary>
        public void resetGame()
        {

            if (!player2active)
            {
                // On a 1280-wide screen, cursor 1 starts at x 608 and cursor 2 at x 672. The 32 px
                // offset is half of the 64 px square used in the cursor collision test.
                cursorPosition.X = (DoubleVision.fullScreen.Width / 2) - 32;
                cursorPosition.Y = (DoubleVision.fullScreen.Height / 2) - 32;

                cursor2Position.X = (DoubleVision.fullScreen.Width / 2) - 32;
                cursor2Position.X += 64;

                cursor2Position.Y = (DoubleVision.fullScreen.Height / 2) - 32;
            }
            else
            {
                // With two players, cursor 1 moves a further 64 px left to x 544, so the two 64 px
                // squares start 64 px apart and do not collide.
                cursorPosition.X = (DoubleVision.fullScreen.Width / 2) - 32;
                cursorPosition.X -= 64;
                cursorPosition.Y = (DoubleVision.fullScreen.Height / 2) - 32;

                cursor2Position.X = (DoubleVision.fullScreen.Width / 2) - 32;
                cursor2Position.X += 64;

                cursor2Position.Y = (DoubleVision.fullScreen.Height / 2) - 32;
            }

            bool completedLevel = false;

            //determine the total number of stages remaining
            int numberOfRemaningLevelsInCatagory = 0;
            foreach (DoubleVision.level_data level in DoubleVision.allLevels)
            {
                if (DoubleVision.currentGameMode != DoubleVision.game_mode.PuzzleJunk && level.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                {
                    DoubleVision.Catagory_type localCatagory = DoubleVision.Catagory_type.Beginner;
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade)
                    {
                        if (DoubleVision.currentLevelNumber < (arcadeCap / 3))
                        {
                            localCatagory = DoubleVision.Catagory_type.Beginner;
                        }

                        if (DoubleVision.currentLevelNumber > (arcadeCap / 3) && DoubleVision.currentLevelNumber < (arcadeCap / 2))
                        {
                            localCatagory = DoubleVision.Catagory_type.Intermediate;
                        }

                        if (DoubleVision.currentLevelNumber > (arcadeCap / 2))
                        {
                            localCatagory = DoubleVision.Catagory_type.Advanced;
                        }
                    }

                    //configured for FreePlay
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
                    {
                        if (DoubleVision.currentLevelNumber < (freeplayCap / 3))
                        {
                            localCatagory = DoubleVision.Catagory_type.Beginner;
                        }

                        if (DoubleVision.currentLevelNumber > (freeplayCap / 3) && DoubleVision.currentLevelNumber < (freeplayCap / 2))
                        {
                            localCatagory = DoubleVision.Catagory_type.Intermediate;
                        }

                        if (DoubleVision.currentLevelNumber > (freeplayCap / 2))
                        {
                            localCatagory = DoubleVision.Catagory_type.Advanced;
                        }
                    }

                    bool proceedToNext = false;
                    if (localCatagory == level.Catagory)
                    {
                        proceedToNext = true;
                    }

                    if (proceedToNext)
                    {
                        numberOfRemaningLevelsInCatagory++;
                    }
                }
                else
                {
                    //only counts PJ as a level....
                    if (level.Catagory == DoubleVision.Catagory_type.PuzzleJunk)
                    {
                        numberOfRemaningLevelsInCatagory++;
                    }
                }
            }

            // A mode is complete once the level number, already raised for the win, reaches its
            // cap; in Arcade that is after 30 wins. Completion flags go on players[0], and the
            // no-hints flag is set only if no hint has been used.
            switch (DoubleVision.currentGameMode)
            {
                case DoubleVision.game_mode.Arcade:
                    if (DoubleVision.currentLevelNumber >= arcadeCap)
                    {
                        if (players.Count > 0)
                        {
                            if (!usedAHint)
                            {
                                players[0].Completed_ArcadeWithoutHints = true;
                            }
                            players[0].Completed_Arcade = true;
                        }

                        completedLevel = true;
                    }
                    break;

                case DoubleVision.game_mode.Freeplay:
                    if (DoubleVision.currentLevelNumber >= freeplayCap)
                    {
                        if (players.Count > 0)
                        {
                            if (!usedAHint)
                            {
                                players[0].Completed_FreeplayWithoutHints = true;
                            }
                            players[0].Completed_Freeplay = true;
                        }

                        completedLevel = true;
                    }
                    break;

                case DoubleVision.game_mode.PuzzleJunk:
                    if (DoubleVision.currentLevelNumber >= puzzleJunkCap)
                    {
                        if (players.Count > 0)
                        {
                            players[0].Completed_PuzzleJunk = true;
                        }

                        completedLevel = true;
                    }
                    break;
            }

            if (players.Count > 0)
            {
                // Whole seconds of this stage are added to the play-time stat before gameTimer is
                // cleared below.
                players[0].Seconds_Played += (int)gameTimer;

                // Each won stage adds one to the counter for the active mode.
                if (DoubleVision.GameWon)
                {
                    switch (DoubleVision.currentGameMode)
                    {
                        case DoubleVision.game_mode.Arcade:
                            players[0].Arcade_Win_Count++;
                            break;

                        case DoubleVision.game_mode.Freeplay:
                            players[0].Freeplay_Win_Count++;
                            break;

                        case DoubleVision.game_mode.PuzzleJunk:
                            players[0].PuzzleJunk_Win_Count++;
                            break;
                    }
                }
            }

            // Fresh lists replace the old box lists, and all win, loss, pause and reset flags are
            // cleared, so the next Update sees a stage in progress.
            foundCoords = new List<Rectangle>();
            missedCoords = new List<Rectangle>();
            WaitForMeTimer = 0f;
            DoubleVision.ResetGame = false;
            DoubleVision.GameWon = false;
            DoubleVision.GameLost = false;
            DoubleVision.GamePaused = false;
            gameTimer = 0;
            TimeToDeduct = 0;

            // Arcade restarts at 199 seconds and PuzzleJunk at 60. Freeplay's value is left as it
            // is, since nothing counts it down there.
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade)
            {
                RemainingTime = 199;
            }
            else if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
            {
                RemainingTime = 60;
            }

            // Every stat of every current player is copied into parallel arrays indexed by list
            // position. The list is then cleared and refilled with new Player objects, which take
            // their values back from those arrays. The arrays are sized from the old player count.
            bool[] completedArcade = new bool[players.Count];
            bool[] completedArcadeWithoutHints = new bool[players.Count];
            bool[] completedFreeplay = new bool[players.Count];
            bool[] completedFreeplayWithoutHints = new bool[players.Count];
            bool[] completedPuzzleJunk = new bool[players.Count];
            bool[] achievedPocketChange = new bool[players.Count];
            bool[] achievedGrandMaster = new bool[players.Count];
            bool[] achievedTimeChallenge = new bool[players.Count];
            bool[] achievedPuzzleJunker = new bool[players.Count];
            bool[] achievedDoubleVision = new bool[players.Count];
            bool[] achievedFreeplayJunkie = new bool[players.Count];
            bool[] achievedJuggler = new bool[players.Count];
            bool[] achievedGamer = new bool[players.Count];
            bool[] achievedHead2Head = new bool[players.Count];
            bool[] achievedMoneyBags = new bool[players.Count];
            bool[] achievedSeeker = new bool[players.Count];
            bool[] achievedDetermination = new bool[players.Count];

            int[] continues = new int[players.Count];
            int[] bonusCounters = new int[players.Count];
            int[] scores = new int[players.Count];
            int[] lastScores = new int[players.Count];
            int[] remainingHints = new int[players.Count];
            int[] arcadeWinCounts = new int[players.Count];
            int[] freeplayWinCounts = new int[players.Count];
            int[] puzzleJunkWinCounts = new int[players.Count];
            int[] secondsPlayed = new int[players.Count];

            if (players != null)
            {
                int i = -1;
                foreach (Player P in players)
                {
                    i++;
                    continues[i] = P.continues;

                    bonusCounters[i] = P.bonusCounter;
                    scores[i] = P.Score;
                    lastScores[i] = P.lastScore;
                    remainingHints[i] = P.RemainingHints;

                    arcadeWinCounts[i] = P.Arcade_Win_Count;
                    freeplayWinCounts[i] = P.Freeplay_Win_Count;
                    puzzleJunkWinCounts[i] = P.PuzzleJunk_Win_Count;
                    secondsPlayed[i] = P.Seconds_Played;
                    completedArcade[i] = P.Completed_Arcade;
                    completedArcadeWithoutHints[i] = P.Completed_ArcadeWithoutHints;
                    completedFreeplay[i] = P.Completed_Freeplay;
                    completedFreeplayWithoutHints[i] = P.Completed_FreeplayWithoutHints;
                    completedPuzzleJunk[i] = P.Completed_PuzzleJunk;
                    achievedPocketChange[i] = P.Achievement_PocketChange;
                    achievedGrandMaster[i] = P.Achievement_GrandMaster;
                    achievedTimeChallenge[i] = P.Achievement_TimeChallenge;
                    achievedPuzzleJunker[i] = P.Achievement_PuzzleJunker;
                    achievedDoubleVision[i] = P.Achievement_DoubleVision;
                    achievedFreeplayJunkie[i] = P.Achievement_FreeplayJunkie;
                    achievedJuggler[i] = P.Achievement_Juggler;
                    achievedGamer[i] = P.Achievement_Gamer;
                    achievedHead2Head[i] = P.Achievement_Head2Head;
                    achievedMoneyBags[i] = P.Achievement_MoneyBags;
                    achievedSeeker[i] = P.Achievement_Seeker;
                    achievedDetermination[i] = P.Achievement_Determination;
                }
                players.Clear();
            }

            // One new player is added, and a second only while player2active is set.
            Player player = new Player();
            players.Add(player);

            //Configured for hotseat or turn-based
            if (player2active)
            {
                player = new Player();
                players.Add(player);
            }

            //make sure there are enough derived values
            int counter = -1;
            foreach (Player P in players)
            {
                counter++;
                // continues.Length equals the old player count, so only positions that existed
                // before get values back. A newly added second player keeps Player's defaults.
                if (continues.Length > counter)
                {
                    P.continues = continues[counter];
                    P.bonusCounter = bonusCounters[counter];
                    // When useLastPlayerScore is set, both the score and lastScore come from the
                    // saved lastScore; otherwise the running score carries on.
                    P.Score = (DoubleVision.useLastPlayerScore ? lastScores[counter] : scores[counter]);
                    P.lastScore = (DoubleVision.useLastPlayerScore ? lastScores[counter] : scores[counter]);
                    // Freeplay refills the hints to 3 every stage, while the other modes keep what
                    // is left.
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
                    {
                        P.RemainingHints = 3;
                    }
                    else
                    {
                        P.RemainingHints = remainingHints[counter];
                    }

                    P.Arcade_Win_Count = arcadeWinCounts[counter];
                    P.Freeplay_Win_Count = freeplayWinCounts[counter];
                    P.PuzzleJunk_Win_Count = puzzleJunkWinCounts[counter];
                    P.Seconds_Played = secondsPlayed[counter];

                    P.Completed_Arcade = completedArcade[counter];
                    P.Completed_ArcadeWithoutHints = completedArcadeWithoutHints[counter];
                    P.Completed_Freeplay = completedFreeplay[counter];
                    P.Completed_FreeplayWithoutHints = completedFreeplayWithoutHints[counter];
                    P.Completed_PuzzleJunk = completedPuzzleJunk[counter];
                    P.Achievement_PocketChange = achievedPocketChange[counter];
                    P.Achievement_GrandMaster = achievedGrandMaster[counter];
                    P.Achievement_TimeChallenge = achievedTimeChallenge[counter];
                    P.Achievement_PuzzleJunker = achievedPuzzleJunker[counter];
                    P.Achievement_DoubleVision = achievedDoubleVision[counter];
                    P.Achievement_FreeplayJunkie = achievedFreeplayJunkie[counter];
                    P.Achievement_Juggler = achievedJuggler[counter];
                    P.Achievement_Gamer = achievedGamer[counter];
                    P.Achievement_Head2Head = achievedHead2Head[counter];
                    P.Achievement_MoneyBags = achievedMoneyBags[counter];
                    P.Achievement_Seeker = achievedSeeker[counter];
                    P.Achievement_Determination = achievedDetermination[counter];

                    //current player can save
                    if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
                    {
                        DoubleVision.AwardsSaveRequested = true;
                    }
                }
            }

            //reset the id of the last player score
            if (DoubleVision.useLastPlayerScore)
            {
                // The flag is cleared so that only this one rebuild uses the saved last score.
                DoubleVision.useLastPlayerScore = false;
            }

            // The mode is complete. The win screen is added and no new level is loaded. In
            // two-player play a results box follows, and on a tie it reads only "TIE!!!".
            if (completedLevel)
            {
                ScreenManager.AddScreen(new WinMenuScreen("You Win!!!"), DoubleVision.controllingPlayer[0]);

                if (player2active)
                {
                    // Player 1 is named the winner unless player 2 has strictly more finds.
                    String winner = DoubleVision.playerName[0];
                    if (p2Count > p1Count)
                    {
                        winner = DoubleVision.playerName[1];
                    }

                    String resultsText = "";
                    if ((p1Count > p2Count) || (p2Count > p1Count))
                    {
                        resultsText = String.Format("{0} : {1}\n{2} : {3}\n\n{4} Wins!!!\n\n\nA button = continue", DoubleVision.playerName[0], p1Count, DoubleVision.playerName[1], p2Count, winner);
                    }
                    else
                    {
                        resultsText = "TIE!!!";
                    }

                    MessageBoxScreen resultsMessage = new MessageBoxScreen(resultsText, false);
                    ScreenManager.AddScreen(resultsMessage, DoubleVision.controllingPlayer[0]);

                    if (p1Count > p2Count)
                    {
                        DefeatedP2 = true;
                    }
                }
            }
            else
            {
                // Music restarts for every new stage. MusicReady stays false until a song is
                // loaded, and Update's picture transition waits for it.
                DoubleVision.Sounds.ResetMusic();
                DoubleVision.MusicReady = false;
                DoubleVision.MusicPlaying = false;
                if (DoubleVision.MusicON)
                {
                    String songName = "Music\\dv_song6";
                    System.Threading.Thread.Sleep(200);
                    // random.Next(2, 7) returns a value from 2 to 6, so the song is one of
                    // Music\dv_song2 to Music\dv_song6; the clamp to 0–6 leaves such values
                    // unchanged. The song is started and paused at once, so it is loaded and
                    // ready.
                    int value = random.Next(2, 7);
                    value = (int)MathHelper.Clamp(value, 0f, 6f);
                    songName = String.Format("Music\\dv_song{0}", value);
                    DoubleVision.BackgroundMusic = content.Load<Song>(songName);
                    MediaPlayer.Volume = DoubleVision.MusicVolume;
                    MediaPlayer.Play(DoubleVision.BackgroundMusic);
                    MediaPlayer.Pause();
                    DoubleVision.MusicReady = true;
                }

                // The chosen level's category and rectangles are copied into currentLevel. Its
                // Coords is its own list, cleared and refilled here, so finds removed during play
                // leave the rectangles held in allLevels untouched.
                DoubleVision.level_data level = GetNewLevel();

                DoubleVision.currentLevel.Catagory = level.Catagory;
                if (DoubleVision.currentLevel.Coords == null)
                {
                    DoubleVision.currentLevel.Coords = new List<Rectangle>();
                }
                DoubleVision.currentLevel.Coords.Clear();
                foreach (Rectangle R in level.Coords)
                {
                    Rectangle createdRectangle = new Rectangle(R.X, R.Y, R.Width, R.Height);
                    DoubleVision.currentLevel.Coords.Add(createdRectangle);
                }

                //add name of image set to the current level
                DoubleVision.currentLevel.imageSet = level.imageSet;

                //load texture
                String cleanLevelGraphicName = getFileName(DoubleVision.currentLevel.imageSet);
                // The last four characters are dropped, which for a name like beach.png removes
                // the extension. The picture is then loaded from DoubleVision//beach.
                cleanLevelGraphicName = cleanLevelGraphicName.Substring(0, cleanLevelGraphicName.Length - 4);
                // The new picture is set while Draw is still shrinking previousImageSet. It
                // appears once the transition switches to growing.
                ImageSet = content.Load<Texture2D>("DoubleVision//" + cleanLevelGraphicName);
            }
        }

        /// <summary>
        /// Chooses the next level from allLevels and raises its play count. The mode and level
        /// number decide the difficulty. Among levels of that difficulty, or among PuzzleJunk
        /// levels in PuzzleJunk mode, the lowest play count is found, and random picks are drawn
        /// until one has that count. Trial builds use a fixed entry per level number instead. The
        /// returned value is the entry as it was before its count was raised.
        /// </summary>
        public DoubleVision.level_data GetNewLevel()
        {
            DoubleVision.Catagory_type currentLevelCatagory = DoubleVision.Catagory_type.Beginner;
            // Arcade with cap 30: 30 / 3 = 10 and 30 / 2 = 15, so levels 0–9 are Beginner, 10–14
            // Intermediate, and 15 and above Advanced.
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade)
            {
                if (DoubleVision.currentLevelNumber < (arcadeCap / 3))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Beginner;
                }

                if (DoubleVision.currentLevelNumber >= (arcadeCap / 3) && DoubleVision.currentLevelNumber < (arcadeCap / 2))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Intermediate;
                }

                if (DoubleVision.currentLevelNumber >= (arcadeCap / 2))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Advanced;
                }
            }

            //configured for Freeplay
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
            {
                // Freeplay with cap 50: integer division gives 16 and 25, so levels 0–15 are
                // Beginner, 16–24 Intermediate, and 25 and above Advanced. In PuzzleJunk the
                // category stays Beginner but plays no part in matching.
                if (DoubleVision.currentLevelNumber < (freeplayCap / 3))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Beginner;
                }

                if (DoubleVision.currentLevelNumber >= (freeplayCap / 3) && DoubleVision.currentLevelNumber < (freeplayCap / 2))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Intermediate;
                }

                if (DoubleVision.currentLevelNumber >= (freeplayCap / 2))
                {
                    currentLevelCatagory = DoubleVision.Catagory_type.Advanced;
                }
            }

            //find a level that has been used the leaast number of times...
            int selection = -1;
            DoubleVision.level_data selectedLevel = new DoubleVision.level_data();

            bool foundALevel = false;

            //determine the least number of times an image has been used
            int minimumUses = 9999999;
            foreach (DoubleVision.level_data level in DoubleVision.allLevels)
            {
                //since all of the objects are in one list - it made things PREDICTABLE!
                //some times the others do not have to match the game mode - such as
                //PJ & beginner - so there would be two each round :(
                bool proceedToNext = false;
                if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk && level.Catagory == DoubleVision.Catagory_type.PuzzleJunk)
                {
                    proceedToNext = true;
                }

                if (DoubleVision.currentGameMode != DoubleVision.game_mode.PuzzleJunk && level.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                {
                    if (currentLevelCatagory == level.Catagory)
                    {
                        proceedToNext = true;
                    }
                }

                // Only eligible levels may lower the minimum, so a rarely played level from
                // another difficulty cannot block the search.
                if (level.playCount < minimumUses)
                {
                    if (proceedToNext)
                    {
                        minimumUses = level.playCount;
                    }
                }
            }

            //see if we can pick an image already selected that meets that criteria
            while (foundALevel == false)
            {
                //full game - pick a random stage
                if (!Guide.IsTrialMode)
                {
                    // Picks are drawn from the whole list and rejected until one is eligible and
                    // at the minimum count. The loop ends only if allLevels holds at least one
                    // level of the wanted category. Least-played levels are used before any level
                    // is repeated.
                    selection = random.Next(0, DoubleVision.allLevels.Count);
                    selectedLevel = DoubleVision.allLevels[selection];

                    bool proceedToNext = true;
                    if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                    {
                        // Since no eligible level has fewer plays than the minimum, rejecting
                        // counts above it leaves only levels at exactly the minimum.
                        if (selectedLevel.playCount > minimumUses)
                        {
                            proceedToNext = false;
                        }

                        if (selectedLevel.Catagory != DoubleVision.Catagory_type.PuzzleJunk)
                        {
                            proceedToNext = false;
                        }
                    }
                    else
                    {
                        if (selectedLevel.Catagory != currentLevelCatagory)
                        {
                            proceedToNext = false;
                        }

                        if (proceedToNext && selectedLevel.playCount > minimumUses)
                        {
                            proceedToNext = false;
                        }
                    }

                    if (proceedToNext == true)
                    {
                        // The entry is rebuilt with its own rectangle list and the raised count,
                        // then written back at the same index, so the next call sees this level as
                        // played once more.
                        DoubleVision.level_data newLevel = new DoubleVision.level_data();
                        newLevel.imageSet = selectedLevel.imageSet;
                        newLevel.playCount = selectedLevel.playCount;
                        newLevel.Catagory = selectedLevel.Catagory;
                        foreach (Rectangle R in selectedLevel.Coords)
                        {
                            if (newLevel.Coords == null)
                            {
                                newLevel.Coords = new List<Rectangle>();
                            }
                            newLevel.Coords.Add(new Rectangle(R.X, R.Y, R.Width, R.Height));
                        }
                        //increment the number of times this level has been played
                        newLevel.playCount++;
                        DoubleVision.allLevels[selection] = newLevel;

                        foundALevel = true;
                    }
                }
                else
                {
                    //trial mode - use the fixed demonstration stages
                    int startIndex = -1;
                    // PuzzleJunk entries are addressed past the total of Beginner, Intermediate
                    // and Advanced levels, so the list must hold those three groups first and the
                    // PuzzleJunk levels after them. Level numbers 0 to 5 each map to one fixed
                    // entry per mode.
                    int endIndex = DoubleVision.NumberOfBeginnerLevels + DoubleVision.NumberOfIntermediateLevels + DoubleVision.NumberOfAdvancedLevels;

                    switch (DoubleVision.currentLevelNumber)
                    {
                        case 0:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex;
                            }
                            else
                            {
                                startIndex = 2;
                            }
                            break;

                        case 1:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex + 3;
                            }
                            else
                            {
                                startIndex = 6;
                            }
                            break;

                        case 2:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex + 33;
                            }
                            else
                            {
                                startIndex = 12;
                            }
                            break;

                        case 3:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex + 8;
                            }
                            else
                            {
                                startIndex = 101;
                            }
                            break;

                        case 4:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex + 12;
                            }
                            else
                            {
                                startIndex = 9;
                            }
                            break;

                        case 5:
                            if (DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                            {
                                startIndex = endIndex + 11;
                            }
                            else
                            {
                                startIndex = 62;
                            }
                            break;
                    }

                    // The fixed entry gets the same copy-and-increment treatment as a random pick,
                    // so play counts stay consistent between trial and full builds.
                    selectedLevel = DoubleVision.allLevels[startIndex];
                    DoubleVision.level_data newLevel = new DoubleVision.level_data();
                    newLevel.imageSet = selectedLevel.imageSet;
                    newLevel.playCount = selectedLevel.playCount;
                    newLevel.Catagory = selectedLevel.Catagory;
                    foreach (Rectangle R in selectedLevel.Coords)
                    {
                        if (newLevel.Coords == null)
                        {
                            newLevel.Coords = new List<Rectangle>();
                        }
                        newLevel.Coords.Add(new Rectangle(R.X, R.Y, R.Width, R.Height));
                    }
                    //increment the number of times this level has been played
                    newLevel.playCount++;
                    DoubleVision.allLevels[startIndex] = newLevel;

                    foundALevel = true;
                }
            }

            // The caller receives the pre-increment entry and copies its rectangles into
            // currentLevel.
            return selectedLevel;
        }


        #endregion


        #region Handle Input

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Handles pausing, disconnects, rumble, second-player join and each player's cursor, A
            // presses and hints. Finds, hints and misses only queue changes; Update applies them.
            if (input == null)
                throw new ArgumentNullException("input");
            
            // Pausing stops vibration on every pad, pauses the music and adds the pause menu.
            // GamePaused also stops the rumble refresh below.
            if (input.PauseGame)
            {
                for (int i = 0; i < InputState.MaxInputs; i++)
                {
                    GamePad.SetVibration(DoubleVision.controllingPlayer[i], 0f, 0f);
                }

                if (DoubleVision.MusicON)
                {
                    MediaPlayer.Pause();
                }

                DoubleVision.GamePaused = true;
                ScreenManager.AddScreen(new PauseMenuScreen(), DoubleVision.controllingPlayer[0]);
            }

            // While a stage is being reset, no other input is read.
            if (DoubleVision.ResetGame == true)
            {
                return;
            }

            // The disconnect state is recomputed on every call from player 1's pad, and Draw shows
            // the notice while it is set.
            DoubleVision.disconnectDetected = false;

            {
                if (input.CurrentGamePadStates[(int)(DoubleVision.controllingPlayer[0])].IsConnected == false)
                {
                    DoubleVision.disconnectDetected = true;
                }
            }

            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
            {
                if (player2active == true)
                {
                    //if player 2's input's device is disconnected, then disable the entire coop setup
                    if (input.CurrentGamePadStates[(int)(DoubleVision.controllingPlayer[1])].IsConnected == false)
                    {
                        // Losing player 2's pad in Freeplay ends two-player mode: player 2's hover
                        // tests and cursor stop, and the next rebuild makes a single player.
                        player2active = false;
                    }
                }
            }

            if (DoubleVision.disconnectDetected == false)
            {
                if (IsActive == true)
                {
                    if (DoubleVision.GamePaused == false)
                    {
                        {
                            PlayerIndex iIndex = PlayerIndex.One;
                            // Each pad's rumble counter drops by 0.05 per call, not per second, so
                            // a 0.5 duration lasts 10 calls. While the counter is above 0 and
                            // rumble is on, the stored strengths are reapplied; once it runs out,
                            // the motors are set to 0.
                            for (int i = 0; i < InputState.MaxInputs; i++)
                            {
                                switch (i)
                                {
                                    case 0:
                                        iIndex = PlayerIndex.One;
                                        break;

                                    case 1:
                                        iIndex = PlayerIndex.Two;
                                        break;

                                    case 2:
                                        iIndex = PlayerIndex.Three;
                                        break;

                                    case 3:
                                        iIndex = PlayerIndex.Four;
                                        break;
                                }

                                if (DoubleVision.Controller_Counter[i] > 0)
                                {
                                    DoubleVision.Controller_Counter[i] -= 0.05f;
                                    if (input.CurrentGamePadStates[i].IsConnected == true)
                                    {
                                        if (DoubleVision.rumbleON)
                                        {
                                            GamePad.SetVibration(iIndex, DoubleVision.Controller_LeftAmt[i], DoubleVision.Controller_RightAmt[i]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (input.CurrentGamePadStates[i].IsConnected == true)
                                    {
                                        GamePad.SetVibration(iIndex, 0f, 0f);
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Controls are ignored once the stage is won or lost, during the bonus count and the
            // loss display.
            if (!DoubleVision.GameWon && !DoubleVision.GameLost)
            {
                //if adding additional players, validate the device number being used, they cant have the same gamepad for two characters...
                if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay)
                {
                    if (player2active == false)
                    {
                        PlayerIndex newPlayer = new PlayerIndex();
                        bool addPlayer = false;

                        // A second player joins Freeplay by pressing Start on any pad other than
                        // player 1's. The lowest such pad index is taken.
                        for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                        {
                            GamePadButtons Buttons = input.CurrentGamePadStates[(int)i].Buttons;

                            if (Buttons.Start == ButtonState.Pressed)
                            {
                                //has not been previously selected
                                if (i != DoubleVision.controllingPlayer[0])
                                {
                                    addPlayer = true;
                                    newPlayer = i;
                                    break;
                                }
                            }
                        }


                            if (addPlayer == true)
                            {
                                DoubleVision.controllingPlayer[1] = newPlayer;

                                // If nobody is signed in on that pad, the sign-in panel opens for
                                // one pane and the join waits for a later Start press. Otherwise
                                // the gamertag and picture are stored, a second player entry is
                                // added if missing, and both find counts restart at 0.
                                SignedInGamer gamer = Gamer.SignedInGamers[DoubleVision.controllingPlayer[1]];

                                if (gamer == null)
                                {
                                    Guide.ShowSignIn(1, false); //Require online and auto show UI  
                                }
                                else
                                {
                                    GamerProfile profile = gamer.GetProfile();

                                    DoubleVision.playerName[1] = gamer.Gamertag;
                                    DoubleVision.playerPic[1] = profile.GamerPicture;

                                    if (players.Count > 1)
                                    {
                                        players[1].SignedIN = true;
                                    }

                                    if (players.Count < 2)
                                    {
                                        players.Add(new Player());
                                    }

                                    DefeatedP2 = false;
                                    player2active = true;
                                    p1Count = 0;
                                    p2Count = 0;
                                }
                            }
                    }
                }

                int counter = 0;

                // Makes one pass per player record. counter selects both the pad, through
                // controllingPlayer, and the cursor branch below, so the list order must match
                // controllingPlayer.
                foreach (Player p in players)
                {
                    int padIndex = (int)DoubleVision.controllingPlayer[counter];

                    //directions held
                    bool movingRight = false;
                    bool movingLeft = false;
                    bool movingUp = false;
                    bool movingDown = false;

                    bool pressedA = false;

                    // Holding Y, by key or button, fetches up to 10 online high scores on each
                    // call while held. The same press also requests a hint further down.
                    if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Y) || input.CurrentGamePadStates[padIndex].Buttons.Y == ButtonState.Pressed)
                    {
                        Highscore[] highScores = new Highscore[10];
                        DoubleVision.onlineHighscores.GetHighscores(highScores);
                    }

                    if (input.IsNewKeyPress(Keys.X, (PlayerIndex)padIndex) || input.IsNewButtonPress(Buttons.X, (PlayerIndex)padIndex))
                    {
                        // A fresh X press submits players[0]'s score under player 1's pad,
                        // whichever player pressed it, with an empty text argument.
                        DoubleVision.onlineHighscores.SetNewScore(DoubleVision.controllingPlayer[0], players[0].Score, "");
                    }

                    // Keys, D-pad and the left stick all set the same direction flags.
                    if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Left) || input.CurrentGamePadStates[padIndex].DPad.Left == ButtonState.Pressed || input.CurrentGamePadStates[padIndex].ThumbSticks.Left.X < 0)
                    {
                        movingLeft = true;
                    }

                    if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Right) || input.CurrentGamePadStates[padIndex].DPad.Right == ButtonState.Pressed || input.CurrentGamePadStates[padIndex].ThumbSticks.Left.X > 0)
                    {
                        movingRight = true;
                    }

                    if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Up) || input.CurrentGamePadStates[padIndex].DPad.Up == ButtonState.Pressed || input.CurrentGamePadStates[padIndex].ThumbSticks.Left.Y > 0)
                    {
                        movingUp = true;
                    }

                    if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Down) || input.CurrentGamePadStates[padIndex].DPad.Down == ButtonState.Pressed || input.CurrentGamePadStates[padIndex].ThumbSticks.Left.Y < 0)
                    {
                        movingDown = true;
                    }

                
                        // A counts only on the call where it goes from released to pressed, so
                        // holding it does not repeat the action.
                        if (input.CurrentGamePadStates[padIndex].Buttons.A == ButtonState.Pressed)
                        {
                            if (input.LastGamePadStates[padIndex].Buttons.A == ButtonState.Released)
                            {
                                pressedA = true;
                            }
                        }

                        switch (counter)
                        {
                            case 0:

                                //PLAYER 1
                                #region
                                if (pressedA == true)
                                {
                                    if (CursorOverObject == true)
                                    {
                                        if (foundCoords == null)
                                        {
                                            foundCoords = new List<Rectangle>();
                                        }

                                        // Both halves' rectangles (one in PuzzleJunk) are recorded
                                        // as found and removed from the level, so the win check
                                        // sees Coords empty after the last object.
                                        if (colRectLeft != new Rectangle())
                                        {
                                            foundCoords.Add(colRectLeft);
                                        }

                                        if (colRectRight != new Rectangle())
                                        {
                                            foundCoords.Add(colRectRight);
                                        }

                                        if (colRectLeft != new Rectangle())
                                        {
                                            DoubleVision.currentLevel.Coords.Remove(colRectLeft);
                                        }

                                        if (colRectRight != new Rectangle())
                                        {
                                            DoubleVision.currentLevel.Coords.Remove(colRectRight);
                                        }

                                        CursorOverObject = false;

                                        // Finds are counted per player even in Freeplay, where no
                                        // points are queued.
                                        p1Count++;

                                        //Freeplay has no winning conditions OR Points
                                        if (DoubleVision.currentGameMode != DoubleVision.game_mode.Freeplay)
                                        {
                                            PointsRemaining += correctPointValue;
                                        }
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("speedup");
                                        }

                                    }
                                    else if (CursorOverHint == true && ShowAHint == false)
                                    {
                                        //penalize the player for using a hint

                                        players[0].RemainingHints--;
                                        // Using any hint clears the no-hints completion flags in
                                        // resetGame for the rest of the run.
                                        usedAHint = true;
                                        HintTimer = 3f;
                                        // Pressing A over the hint icons spends a hint just as Y
                                        // does: 3 seconds of marker and 500 points queued for
                                        // deduction. This branch is skipped while a marker is
                                        // already showing.
                                        ShowAHint = true;

                                        PointsToDeduct += hintDeductionValue;
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("dv_hint");
                                        }

                                    }

                                    else if (cursorPosition.X > imageRectangleDestination.Left && cursorPosition.X < imageRectangleDestination.Right &&
                                        cursorPosition.Y > imageRectangleDestination.Top && cursorPosition.Y < imageRectangleDestination.Bottom)
                                    {
                                        //since all the non empty spaces are taken care of, this means the player missed it

                                        //ARCADE mode has bonus and win conditions, freeplay does not.
                                        if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade || DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                                        {
                                            // A press inside the picture that hits no object costs
                                            // 30 seconds and 300 points in the timed modes, while
                                            // Freeplay only plays the sound. Presses outside the
                                            // picture and away from the hint icons do nothing.
                                            TimeToDeduct += incorrectTimeDeductionValue;
                                            PointsToDeduct += incorrectDeductionValue;
                                        }
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("slowmode");
                                        }

                                    }

                                }
                                //allow the use of a hint NOW!
                                bool performedHintByButton = false;
                                bool performedHintByKey = false;

                                // Y counts once per press, by pad edge or keyboard edge, the same
                                // way A is detected.
                                if (input.CurrentGamePadStates[padIndex].Buttons.Y == ButtonState.Pressed)
                                {
                                    if (input.LastGamePadStates[padIndex].Buttons.Y == ButtonState.Released)
                                    {
                                        performedHintByButton = true;
                                    }
                                }

                                if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Y) && input.LastKeyboardStates[padIndex].IsKeyUp(Keys.Y))
                                {
                                    performedHintByKey = true;
                                }

                                if (!ShowAHint)
                                {
                                    // A hint by Y needs at least one hint left and no marker
                                    // already showing, so the count cannot fall below 0 this way.
                                    if (players[0].RemainingHints > 0)
                                    {
                                        if (performedHintByButton || performedHintByKey)
                                        {
                                            players[0].RemainingHints--;
                                            usedAHint = true;
                                            HintTimer = 3f;
                                            ShowAHint = true;
                                            PointsToDeduct += hintDeductionValue;
                                            if (DoubleVision.SoundON)
                                            {
                                                DoubleVision.Sounds.PlaySound("dv_hint");
                                            }
                                        }
                                    }
                                }

                                //left stick
                                float leftStickX = input.CurrentGamePadStates[padIndex].ThumbSticks.Left.X;
                                float leftStickY = input.CurrentGamePadStates[padIndex].ThumbSticks.Left.Y;

                                bool isLeftStick = false;
                                // Any stick deflection switches all four direction cases to the
                                // analog formula for this call.
                                if (leftStickX != 0f || leftStickY != 0f)
                                {
                                    isLeftStick = true;
                                }

                                // incrementAmt is in pixels per millisecond. Sensitivity 5 gives
                                // 0.5, so a 16.7 ms frame moves the cursor about 8.3 px by D-pad,
                                // or by a full stick deflection. elapsedTime is the value stored
                                // by the last Update.
                                float incrementAmt = DoubleVision.cursorSensitivity * 0.1f;

                                if (movingLeft)
                                {
                                    if (isLeftStick)
                                    {
                                        // With the stick, the signed deflection is added directly,
                                        // so the left and right cases share one formula.
                                        cursorPosition.X += leftStickX * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursorPosition.X -= incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingRight)
                                {
                                    if (isLeftStick)
                                    {
                                        cursorPosition.X += leftStickX * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursorPosition.X += incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingUp)
                                {
                                    if (isLeftStick)
                                    {
                                        // Stick Y is positive upward while screen Y grows
                                        // downward, so both vertical cases subtract the
                                        // deflection.
                                        cursorPosition.Y -= leftStickY * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursorPosition.Y -= incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingDown)
                                {
                                    if (isLeftStick)
                                    {
                                        cursorPosition.Y -= leftStickY * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursorPosition.Y += incrementAmt * (float)elapsedTime;
                                    }
                                }

                                break;

                            #endregion

                            case 1:

                                //PLAYER 2
                                #region
                                if (pressedA == true)
                                {
                                    // Player 2 repeats player 1's handling on cursor2Position.
                                    // Points, hints and deductions all go through players[0] and
                                    // the shared queues, and only p2Count is kept separately.
                                    if (Cursor2OverObject == true)
                                    {
                                        if (foundCoords == null)
                                        {
                                            foundCoords = new List<Rectangle>();
                                        }

                                        if (colRectLeft2 != new Rectangle())
                                        {
                                            foundCoords.Add(colRectLeft2);
                                        }

                                        if (colRectRight2 != new Rectangle())
                                        {
                                            foundCoords.Add(colRectRight2);
                                        }

                                        if (colRectLeft2 != new Rectangle())
                                        {
                                            DoubleVision.currentLevel.Coords.Remove(colRectLeft2);
                                        }

                                        if (colRectRight2 != new Rectangle())
                                        {
                                            DoubleVision.currentLevel.Coords.Remove(colRectRight2);
                                        }

                                        Cursor2OverObject = false;

                                        p2Count++;

                                        //Freeplay has no winning conditions OR Points
                                        if (DoubleVision.currentGameMode != DoubleVision.game_mode.Freeplay)
                                        {
                                            PointsRemaining += correctPointValue;
                                        }
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("speedup");
                                        }

                                    }
                                    else if (Cursor2OverHint == true && ShowAHint == false)
                                    {
                                        //penalize the player for using a hint

                                        players[0].RemainingHints--;
                                        // Player 2's hints come out of players[0]'s count, the
                                        // same pool the HUD shows.
                                        usedAHint = true;
                                        HintTimer = 3f;
                                        ShowAHint = true;
                                        PointsToDeduct += hintDeductionValue;
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("dv_hint");
                                        }

                                    }
                                    else if (cursor2Position.X > imageRectangleDestination.Left && cursor2Position.X < imageRectangleDestination.Right &&
                                        cursor2Position.Y > imageRectangleDestination.Top && cursor2Position.Y < imageRectangleDestination.Bottom)
                                    {
                                        //since all the non empty spaces are taken care of, this means the player missed it

                                        //ARCADE mode has bonus and win conditions, freeplay does not.
                                        if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade || DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk)
                                        {
                                            TimeToDeduct += incorrectTimeDeductionValue;
                                            PointsToDeduct += incorrectDeductionValue;
                                        }
                                        if (DoubleVision.SoundON)
                                        {
                                            DoubleVision.Sounds.PlaySound("slowmode");
                                        }

                                    }

                                }
                                //allow the use of a hint NOW!
                                performedHintByButton = false;
                                performedHintByKey = false;

                                if (input.CurrentGamePadStates[padIndex].Buttons.Y == ButtonState.Pressed)
                                {
                                    if (input.LastGamePadStates[padIndex].Buttons.Y == ButtonState.Released)
                                    {
                                        performedHintByButton = true;
                                    }
                                }

                                if (input.CurrentKeyboardStates[padIndex].IsKeyDown(Keys.Y) && input.LastKeyboardStates[padIndex].IsKeyUp(Keys.Y))
                                {
                                    performedHintByKey = true;
                                }

                                if (!ShowAHint)
                                {
                                    if (players[0].RemainingHints > 0)
                                    {
                                        if (performedHintByButton || performedHintByKey)
                                        {
                                            players[0].RemainingHints--;
                                            usedAHint = true;
                                            HintTimer = 3f;
                                            ShowAHint = true;
                                            PointsToDeduct += hintDeductionValue;
                                            if (DoubleVision.SoundON)
                                            {
                                                DoubleVision.Sounds.PlaySound("dv_hint");
                                            }
                                        }
                                    }
                                }

                                //left stick
                                leftStickX = input.CurrentGamePadStates[padIndex].ThumbSticks.Left.X;
                                leftStickY = input.CurrentGamePadStates[padIndex].ThumbSticks.Left.Y;

                                isLeftStick = false;
                                if (leftStickX != 0f || leftStickY != 0f)
                                {
                                    isLeftStick = true;
                                }

                                incrementAmt = DoubleVision.cursorSensitivity * 0.1f;

                                if (movingLeft)
                                {
                                    if (isLeftStick)
                                    {
                                        cursor2Position.X += leftStickX * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursor2Position.X -= incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingRight)
                                {
                                    if (isLeftStick)
                                    {
                                        cursor2Position.X += leftStickX * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursor2Position.X += incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingUp)
                                {
                                    if (isLeftStick)
                                    {
                                        cursor2Position.Y -= leftStickY * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursor2Position.Y -= incrementAmt * (float)elapsedTime;
                                    }
                                }

                                if (movingDown)
                                {
                                    if (isLeftStick)
                                    {
                                        cursor2Position.Y -= leftStickY * incrementAmt * (float)elapsedTime;
                                    }
                                    else
                                    {
                                        cursor2Position.Y += incrementAmt * (float)elapsedTime;
                                    }
                                }

                                break;

                            #endregion
                        }

                        //collision detection between player 1 and player 2 cursors
                        if (player2active)
                        {
                            // After each player moves, the two cursors are tested as 64 px
                            // squares. Touching edges do not count, since Intersects needs real
                            // overlap.
                            Rectangle rect1 = new Rectangle((int)cursorPosition.X, (int)cursorPosition.Y, 64, 64);
                            Rectangle rect2 = new Rectangle((int)cursor2Position.X, (int)cursor2Position.Y, 64, 64);

                            bool collide = rect1.Intersects(rect2);
                            if (collide)
                            {
                                #region
                                switch (counter)
                                {
                                    case 0:

                                        if (movingLeft)
                                        {
                                            // The player who just moved is pushed 16 px back
                                            // against the first held direction, checked in the
                                            // order left, right, up, down. If no direction is
                                            // held, nothing moves.
                                            cursorPosition.X += 16f;
                                        }
                                        else if (movingRight)
                                        {
                                            cursorPosition.X -= 16f;
                                        }
                                        else if (movingUp)
                                        {
                                            cursorPosition.Y += 16f;
                                        }
                                        else if (movingDown)
                                        {
                                            cursorPosition.Y -= 16f;
                                        }
                                        break;

                                    case 1:

                                        if (movingLeft)
                                        {
                                            cursor2Position.X += 16f;
                                        }
                                        else if (movingRight)
                                        {
                                            cursor2Position.X -= 16f;
                                        }
                                        else if (movingUp)
                                        {
                                            cursor2Position.Y += 16f;
                                        }
                                        else if (movingDown)
                                        {
                                            cursor2Position.Y -= 16f;
                                        }
                                        break;
                                }

                                if (DoubleVision.rumbleON)
                                {
                                    // A collision rumble is half strength on both motors for 0.5,
                                    // which lasts 10 input calls. It starts only if that pad is
                                    // not already rumbling.
                                    RumbleController(DoubleVision.controllingPlayer[counter], 0.5f, 0.5f, 0.5f);
                                }
                                #endregion
                            }
                        }

                        // Advanced per player so the next pass reads the next pad and cursor.
                        counter++;
                    }
                }
        }


        private bool RumbleController(PlayerIndex playerIDX, float leftAMT, float rightAMT, float Duration)
        {
            // Maps the pad to array slot 0–3 and starts a rumble only if none is running there.
            // HandleInput then applies the strengths and counts the rumble down to its end.
            // Returns whether a rumble was started.
            int playerNumber = 0;
            switch (playerIDX)
            {
                case PlayerIndex.One:
                    playerNumber = 0;
                    break;

                case PlayerIndex.Two:
                    playerNumber = 1;
                    break;

                case PlayerIndex.Three:
                    playerNumber = 2;
                    break;

                case PlayerIndex.Four:
                    playerNumber = 3;
                    break;
            }

            //if rumble is already bein played for any one controller... exit this function.
            if (DoubleVision.Controller_Counter[playerNumber] > 0f)
            {
                // A running rumble is never extended or restarted, so repeated collisions within
                // one rumble add nothing.
                return false;
            }
            //this number must be between .1 - 1.0
            DoubleVision.Controller_Counter[playerNumber] = Duration;
            DoubleVision.Controller_LeftAmt[playerNumber] = leftAMT;
            DoubleVision.Controller_RightAmt[playerNumber] = rightAMT;
            return true;

        }


        private bool RumbleController(int playerIDX, float leftAMT, float rightAMT, float Duration)
        {
            //if rumble is already bein played for any one controller... exit this function.
            if (DoubleVision.Controller_Counter[(int)DoubleVision.controllingPlayer[playerIDX]] > 0f)
            {
                // Works like the PlayerIndex overload, but playerIDX is a position in
                // controllingPlayer and is translated to the pad slot first.
                return false;
            }

            //this number must be between .1 - 1.0
            DoubleVision.Controller_Counter[(int)DoubleVision.controllingPlayer[playerIDX]] = Duration;
            DoubleVision.Controller_LeftAmt[(int)DoubleVision.controllingPlayer[playerIDX]] = leftAMT;
            DoubleVision.Controller_RightAmt[(int)DoubleVision.controllingPlayer[playerIDX]] = rightAMT;
            return true;

        }


        #endregion

        #region utlities

        /// <summary>
        /// Centers the given message in both axis
        /// </summary>
        /// <param name="message">The message to calculate the physical placement for</param>
        /// <returns>A Vector2 of the physical position on the screen</returns>
        private Vector2 centerString(String message)
        {
            // Calculate text

            Viewport vp = this.ScreenManager.GraphicsDevice.Viewport;
            // Returns the top-left point that centres the text in the viewport, always measured
            // with Font_Menu. A 1280×720 viewport and a 200×40 string give (540, 340). Callers
            // that draw with another font overwrite Y and keep only X.
            Vector2 screenSize = new Vector2(vp.Width, vp.Height);

            Vector2 font = DoubleVision.Font_Menu.MeasureString(message);

            return (screenSize - font) / 2;
        }


        /// <summary>
        /// Centers the given message in both axis
        /// </summary>
        /// <param name="message">The message to calculate the physical placement for</param>
        /// <param name="font">The font to calculate message's display space with</param>
        /// <returns>A Vector2 of the physical position on the screen</returns>
        private Vector2 centerString(String message, SpriteFont font)
        {
            // Calculate text

            Viewport vp = this.ScreenManager.GraphicsDevice.Viewport;
            // Same centring as the Font_Menu overload, but measured with the font the caller will
            // draw with, so text in Font_Large lines up.
            Vector2 screenSize = new Vector2(vp.Width, vp.Height);

            Vector2 Font = font.MeasureString(message);

            // Halving the screen and the text separately gives the same point as halving their
            // difference.
            return (screenSize / 2) - (Font / 2);
        }
        #endregion
    }
}

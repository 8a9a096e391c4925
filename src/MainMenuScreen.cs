/*
 * Builds the main menu with nine entries at fixed indexes (0 Arcade, 1 Freeplay, 2 PuzzleJunk, 3
 * Options, 4 Awards, 5 Highscores, 6 help, 7 Exit, 8 Buy), and Update relies on those indexes to
 * enable, disable or hide entries every frame. The three play handlers set the game mode and
 * level, reset each existing player's score, hints, bonus counter and continues, raise
 * DoubleVision.ResetGame and load a new GameplayScreen. Awards and Highscores only raise request
 * flags on DoubleVision, and only when the first controlling player can save. Update also starts
 * the background music once and shows a sign-in prompt when saving is not possible.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Collections.Generic;
#endregion

namespace DoubleVision
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Starts as an empty box so Update can call ExitScreen on it before any prompt exists; it
        /// is replaced when the sign-in prompt is created.
        /// </summary>
        public MessageBoxScreen messageBox = new MessageBoxScreen("");
        /// <summary>
        /// Set after the first Update that has a ScreenManager, so the song is loaded and started
        /// once per screen instance.
        /// </summary>
        bool songLoaded = false;
        /// <summary>
        /// True while the sign-in prompt is up, so Update does not add another one each frame.
        /// </summary>
        bool showPopup = false;
        #region Initialization
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(new Vector2(100, 120))
        {
            // These GameplayScreen statics are cleared every time a main menu is built.
            GameplayScreen.usedAHint = false;
            GameplayScreen.player2active = false;
            // Create our menu entries.
            MenuEntry arcadeGameMenuEntry = new MenuEntry("Arcade mode");
            MenuEntry freeplayMenuEntry = new MenuEntry("Freeplay");
            MenuEntry puzzleJunkEntry = new MenuEntry("PuzzleJunk");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry awardsMenuEntry = new MenuEntry("Awards");
            MenuEntry leaderboardEntry = new MenuEntry("Highscores");
            MenuEntry helpEntry = new MenuEntry("How do I play?");
            MenuEntry exitEntry = new MenuEntry("Exit");
            // The order of the Add calls below fixes the indexes Update uses: Awards is 4,
            // Highscores 5, Buy 8.
            MenuEntry buyGameEntry = new MenuEntry("Buy this game!");

            arcadeGameMenuEntry.DropShadow = true;
            freeplayMenuEntry.DropShadow = true;
            puzzleJunkEntry.DropShadow = true;
            optionsMenuEntry.DropShadow = true;
            awardsMenuEntry.DropShadow = true;
            leaderboardEntry.DropShadow = true;
            helpEntry.DropShadow = true;
            exitEntry.DropShadow = true;
            buyGameEntry.DropShadow = true;
   

            // Hook up menu event handlers.
            arcadeGameMenuEntry.Selected += playEntrySelected;
            freeplayMenuEntry.Selected += freeplayEntrySelected;
            puzzleJunkEntry.Selected += puzzleJunkEntrySelected;
            optionsMenuEntry.Selected += optionsEntrySelected;
            awardsMenuEntry.Selected += awardsEntrySelected;
            leaderboardEntry.Selected += leaderboardEntrySelected;
            helpEntry.Selected += helpEntrySelected;
            // Exit is wired straight to OnCancel, so it shares the quit confirmation with the
            // cancel button.
            exitEntry.Selected += OnCancel;
            buyGameEntry.Selected += purchaseGame;
            
           
            // Add entries to the menu.
            MenuEntries.Add(arcadeGameMenuEntry);
            MenuEntries.Add(freeplayMenuEntry);
            MenuEntries.Add(puzzleJunkEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(awardsMenuEntry);
            MenuEntries.Add(leaderboardEntry);
            MenuEntries.Add(helpEntry);
            MenuEntries.Add(exitEntry);
            MenuEntries.Add(buyGameEntry);

            DoubleVision.SetPresence(GamerPresenceMode.AtMenu);

            DoubleVision.GamePaused = true;

        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void playEntrySelected(object sender, EventArgs e)
        {
            // The menu closes before the gameplay screen is loaded.
            ExitScreen();
            DoubleVision.currentGameMode = DoubleVision.game_mode.Arcade;
            // Arcade and PuzzleJunk request the top score; Freeplay does not.
            DoubleVision.GetTopScoreRequested = true;
            DoubleVision.currentLevelNumber = 0;
            // Players from a previous game are reset in place; an empty list is skipped.
            if (GameplayScreen.players.Count>0)
            {
            foreach(Player player in GameplayScreen.players)
                {
                    player.Score = 0;
                    player.bonusCounter = 0;
                    // Arcade gives 3 hints and 1 continue, Freeplay 3 hints and no continue,
                    // PuzzleJunk no hints and 1 continue.
                    player.RemainingHints = 3;
                    player.continues = 1;
                }
            }
            DoubleVision.ResetGame = true;
            LoadingScreen.Load(ScreenManager, true,  new GameplayScreen());
        }


        /// <summary>
        /// Event handler for when the Freeplay menu entry is selected.
        /// </summary>
        void freeplayEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
            DoubleVision.currentGameMode = DoubleVision.game_mode.Freeplay;
            DoubleVision.currentLevelNumber = 0;
            if (GameplayScreen.players.Count > 0)
            {
                foreach (Player player in GameplayScreen.players)
                {
                    player.Score = 0;
                    player.RemainingHints = 3;
                    player.bonusCounter = 0;
                    player.continues = 0;
                }
            }
            DoubleVision.ResetGame = true;
            LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
        }


        /// <summary>
        /// Event handler for when the puzzle junk menu entry is selected.
        /// </summary>
        void puzzleJunkEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
            DoubleVision.currentGameMode = DoubleVision.game_mode.PuzzleJunk;
            DoubleVision.GetTopScoreRequested = true;
            DoubleVision.currentLevelNumber = 0;
            if (GameplayScreen.players.Count > 0)
            {
                foreach (Player player in GameplayScreen.players)
                {
                    player.Score = 0;
                    player.RemainingHints = 0;
                    player.bonusCounter = 0;
                    player.continues = 1;
                }
            }
            DoubleVision.ResetGame = true;
            LoadingScreen.Load(ScreenManager, true, new GameplayScreen());
        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void optionsEntrySelected(object sender, EventArgs e)
        {
            // Options opens on top of the menu, which stays in place.
            ScreenManager.AddScreen(new OptionsMenuScreen(true), DoubleVision.controllingPlayer[0]);
        }


        /// <summary>
        /// Event handler for when the Highscores menu entry is selected.
        /// </summary>
        void leaderboardEntrySelected(object sender, EventArgs e)
        {
            // Without save rights nothing happens; Update also makes this entry unselectable in
            // that case.
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
            {
                // Scores are requested for Arcade, overwriting whatever game mode was current.
                DoubleVision.currentGameMode = DoubleVision.game_mode.Arcade;
                DoubleVision.ScoreLoadRequested = true;
            }
        }


        /// <summary>
        /// Event handler for when the Awards menu entry is selected.
        /// </summary>
        void awardsEntrySelected(object sender, EventArgs e)
        {
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
            {
                // Asks for the awards to be loaded and shown through DoubleVision flags rather
                // than adding a screen here.
                DoubleVision.AwardsLoadRequested = true;
                DoubleVision.ShowAwardsScreen = true;
            }
        }
        
        void helpEntrySelected(object sender, EventArgs e)
        {
            // Three help pages are added, Controls3 first and Controls last, each with its own
            // numeric argument.
            ScreenManager.AddScreen(new HelpScreen(170f, "Controls3"), DoubleVision.controllingPlayer[0]);
            ScreenManager.AddScreen(new HelpScreen(125f, "Controls2"), DoubleVision.controllingPlayer[0]);
            ScreenManager.AddScreen(new HelpScreen(45f,"Controls"), DoubleVision.controllingPlayer[0]);
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void exitEntrySelected(object sender, EventArgs e)
        {
            OnCancel();
        }
        



        /// <summary>
        /// Opens the purchase screen; its entry is visible only in trial mode.
        /// </summary>
        void purchaseGame(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new SellScreen(), DoubleVision.controllingPlayer[0]);
        }


        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {

            // The ScreenManager check holds off the song load until the screen belongs to a
            // manager.
            if ((ScreenManager != null) && !songLoaded)
            {
                DoubleVision.BackgroundMusic = ScreenManager.Game.Content.Load<Song>("Music\\dv_Song1");
                MediaPlayer.Volume = DoubleVision.MusicVolume;
                MediaPlayer.IsRepeating = true;
                // Both flags stay false unless music is enabled, so with music off the song is
                // loaded but not played.
                DoubleVision.MusicReady = false;
                DoubleVision.MusicPlaying = false;
                if (DoubleVision.MusicON)
                {
                    MediaPlayer.Play(DoubleVision.BackgroundMusic);
                    DoubleVision.MusicPlaying = true;
                    DoubleVision.MusicReady = true;
                }
                songLoaded = true;
            }

            // Checked every frame, so signing in with a save-capable profile closes an open prompt
            // on the next update.
            bool playerCanSave = DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]);
            if (playerCanSave)
            {
                messageBox.ExitScreen();
                showPopup = false;
            }

            // Trial mode, missing save rights or closed storage take the restrictive branch;
            // otherwise the gated entries are enabled and Buy is hidden.
            if (Guide.IsTrialMode || (!playerCanSave) || (!DoubleVision.storageOpen))
            {
                // Without save rights Awards and Highscores are disabled; closed storage on its
                // own leaves them as they were.
                if (!playerCanSave)
                {
                    MenuEntries[4].Selectable = false;
                    MenuEntries[5].Selectable = false;

                    // The prompt is added once while showPopup is false; declining it sets
                    // DoNotSave, after which it is not shown again.
                    if ((!showPopup) && (!DoubleVision.DoNotSave))
                    {
                        showPopup = true;
                        messageBox = new MessageBoxScreen("You are not signed into a profile\n or do not have the rights to save\n with this profile.\n Please signIn with a different profile,\n or saving will not occur.");
                        messageBox.Accepted += MessageBoxAccepted;
                        messageBox.Cancelled += MessageBoxCanceled;
                        ScreenManager.AddScreen(messageBox, DoubleVision.controllingPlayer[0]);
                    }
                }
                // Trial mode also disables Awards and Highscores and shows the Buy entry; outside
                // trial mode Buy is hidden.
                if (Guide.IsTrialMode)
                {
                    MenuEntries[4].Selectable = false;
                    MenuEntries[5].Selectable = false;

                    MenuEntries[8].Selectable = true;
                    MenuEntries[8].Visible = true;
                }
                else
                {
                    MenuEntries[8].Selectable = false;
                    MenuEntries[8].Visible = false;

                }

            }
            else
            {
                // Entries 3, 6 and 7 are never changed by Update.
                MenuEntries[0].Selectable = true;
                MenuEntries[1].Selectable = true;
                MenuEntries[2].Selectable = true;
                MenuEntries[4].Selectable = true;
                MenuEntries[5].Selectable = true;

                MenuEntries[8].Selectable = false;
                MenuEntries[8].Visible = false;
            }


            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void MessageBoxAccepted(object sender, EventArgs e)
        {
            // Only the first controlling player may act on the box; a null ControllingPlayer never
            // matches.
            if (ControllingPlayer == DoubleVision.controllingPlayer[0])
            {
                // Opens the sign-in guide with one pane; clearing showPopup lets the prompt return
                // on a later frame if saving is still impossible.
                Guide.ShowSignIn(1, false);
                showPopup = false;
            }
       }

        private void MessageBoxCanceled(object sender, EventArgs e)
        {

            if (ControllingPlayer == DoubleVision.controllingPlayer[0])
            {
                // Declining is remembered in DoubleVision.DoNotSave, which keeps the prompt from
                // appearing again.
                DoubleVision.DoNotSave = true;
                showPopup = false;
            }

        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel()
        {
            // Only the first controlling player gets the quit confirmation; cancelling from any
            // other player does nothing.
            if (ControllingPlayer == DoubleVision.controllingPlayer[0])
            {
                const string message = "Are you sure you want to quit?";
                MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
                confirmExitMessageBox.Accepted += ExitMessageBoxAccepted;
                ScreenManager.AddScreen(confirmExitMessageBox, DoubleVision.controllingPlayer[0]);
            }
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Closes the whole game.
            ScreenManager.Game.Exit();
        }
        #endregion
    }
}

/*
 * A popup menu shown after a lost stage that offers two choices: continue the stage or return to
 * the main menu. Continuing clears the lost and paused flags, spends one of the first player's
 * continues and queues the continue point deduction. It then rebuilds the current level's
 * coordinates from the matching level in allLevels, resets the timer for Arcade or PuzzleJunk, and
 * closes. Returning requests a score save when allowed, flags a game reset and pushes the
 * background and main menu screens.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace DoubleVision
{
    class ContinueMenuScreen : MenuScreen
    {
        /// <summary>
        /// This screen's own content manager, so its Unload frees only the texture loaded here.
        /// </summary>
        private ContentManager content;
        private Texture2D bgTexture;

        #region Initialization 
        public override void LoadContent()
        {
            base.LoadContent();

            // The manager is created once and reused if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);

            // Create a new content manager to load content used just by this screen.
            content.RootDirectory = "Content";
            bgTexture = content.Load<Texture2D>( @"MenuGraphics\continue" );
        }

        public override void UnloadContent()
        {
            // This relies on LoadContent having run first, since content is only created there.
            content.Unload();
        }

		public ContinueMenuScreen() : base("")
        {
            // Create our menu entries.
            MenuEntry continueGameMenuEntry = new MenuEntry("Continue");
            MenuEntry quitGameMenuEntry = new MenuEntry("Return to main menu");

            // Hook up menu event handlers.
            continueGameMenuEntry.Selected += continueEntrySelected;
            quitGameMenuEntry.Selected += quitEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(continueGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);

            this.IsPopup = true;

            // The lose sound plays when the screen object is constructed.
            if (DoubleVision.SoundON)
                DoubleVision.Sounds.PlaySound("dv_loseStage");
        }
		
        /// <summary>
        /// Left empty so that cancel does nothing; the player has to pick one of the two entries.
        /// </summary>
        protected override void OnCancel()
        {
			// can't back out of declaring yourself the loser :)
        }

		#endregion

		#region Handle Input
		/// <summary>
		/// Event handler for when the Continue menu entry is selected.
		/// </summary>
		private void continueEntrySelected(object sender, EventArgs e)
		{
            DoubleVision.GameLost = false;
            DoubleVision.GamePaused = false;
            // This handler does not check the continue count before lowering it.
            GameplayScreen.players[0].continues --;
            GameplayScreen.PointsToDeduct += GameplayScreen.continueDeductionValue;

            // The first level whose imageSet matches the current one supplies the original
            // coordinates. If none matches, the current coordinates and the found and missed lists
            // are all left unchanged.
            foreach (DoubleVision.level_data level in DoubleVision.allLevels)
            {
                if (level.imageSet == DoubleVision.currentLevel.imageSet)
                {
                    // remove existing items
                    DoubleVision.currentLevel.Coords.Clear();
                    // Clearing the found and missed lists restarts the stage's progress along with
                    // its coordinates.
                    GameplayScreen.foundCoords.Clear();
                    GameplayScreen.missedCoords.Clear();
                    
                    // re-add the current level coordinates
                    foreach ( Rectangle item in level.Coords )
                    {
                        Rectangle r = new Rectangle( item.X, item.Y, item.Width, item.Height );
                        DoubleVision.currentLevel.Coords.Add( r );
                    }
                    break;
                }
            }

            // reset time
            if ( DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade )
            {
                // Arcade restarts at 199 and PuzzleJunk at 60, both with no pending deduction. Any
                // other mode keeps its time.
                GameplayScreen.RemainingTime = 199;
                GameplayScreen.TimeToDeduct = 0;
            }
            else if ( DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk )
            {
                GameplayScreen.RemainingTime = 60;
                GameplayScreen.TimeToDeduct = 0;
            }
            
            this.ExitScreen();
        }

		/// <summary>
		/// Event handler for when the Quit Game menu entry is selected.
		/// </summary>
		private void quitEntrySelected(object sender, EventArgs e)
		{
            // A score save is only requested when the controlling player can save.
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
            {
                DoubleVision.ScoreSaveRequested = true;
            }
            DoubleVision.currentLevelNumber = 0;
            DoubleVision.ResetGame = true;
            ExitScreen();
            // The background is added before the main menu so that the menu is pushed on top of
            // it.
            this.ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]); 
            this.ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);
		}
		#endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // Dims the game behind by two thirds of the transition alpha; for example 255 * 2 / 3
            // gives 170 in integer arithmetic.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2/3);

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // The panel is stretched over the fullScreen rectangle, and the base then draws the
            // entries on top of it.
            spriteBatch.Draw(bgTexture, DoubleVision.fullScreen, Color.White);
            spriteBatch.End();
            
            base.Draw(gameTime);
        }
        #endregion
    }
}

/*
 * Shows a popup over the game when a stage is lost, with the given text as a gray, non-selectable
 * first line and a single entry that returns to the main menu. Construction plays the lose sound.
 * Each Update first honours the static returnToMenu flag, which also leads back to the menu, and
 * on its first call asks for the high scores to be saved. Drawing darkens the screens beneath,
 * covers the whole screen with the lose image and leaves the menu entries to the base class.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using System.Threading;


namespace DoubleVision
{
    /// <summary>
    /// The Final Screen 
    /// </summary>
    class LoseMenuScreen : MenuScreen
    {
        /// <summary>
        /// Owned by this screen, so UnloadContent releases only what this screen loaded.
        /// </summary>
        ContentManager content;
        Texture2D bgTexture;

        /// <summary>
        /// Static, so it is shared by every instance; Update clears it before acting, so one
        /// request closes the screen once.
        /// </summary>
        public static bool returnToMenu = false;


        int lastEntry = 0;

            /// <summary>
            /// Created once and reused, so loading again does not leave an extra manager behind.
            /// </summary>
            public override void LoadContent()
            {
                base.LoadContent();
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services);
                content.RootDirectory = "Content";

                bgTexture = content.Load<Texture2D>("MenuGraphics\\lose");
            }

            public override void UnloadContent()
            {
                content.Unload();
            }

        /// <summary>
        /// Starts true so the save request below happens on the first Update only.
        /// </summary>
        bool saveHighscores = true;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LoseMenuScreen(string Loser)
            : base("")
        {
            MenuEntry loserEntry = new MenuEntry(Loser);
            // A non-selectable entry is drawn in gray by MenuEntry, so the message reads as plain
            // text.
            loserEntry.Selectable = false;
            MenuEntry quitEntry = new MenuEntry("Return to main menu");
            
            loserEntry.Selected += loserEntrySelected;
            quitEntry.Selected += quitEntrySelected;

            MenuEntries.Add(loserEntry);
            MenuEntries.Add(quitEntry);
            
            IsPopup = true;
            if (DoubleVision.SoundON)
            {
                DoubleVision.Sounds.PlaySound("dv_loseStage");

            }
        }

        /// <summary>
        /// An empty override, so pressing back does not run the base cancel handling and the screen
        /// stays open.
        /// </summary>
        protected override void OnCancel()
        {
            

        }

        void loserEntrySelected(object sender, EventArgs e)
        {

        }

        void advanceEntrySelected(object sender, EventArgs e)
        {
            DoubleVision.currentLevelNumber++;
            DoubleVision.ResetGame = true;

            ExitScreen();
        }

        /// <summary>
        /// Quit game
        /// </summary>
        void quitEntrySelected(object sender, EventArgs e)
        {
            // Level 0 with ResetGame set means the next game starts from the first level.
            DoubleVision.currentLevelNumber = 0;
            DoubleVision.ResetGame = true;
            ExitScreen();
            // The background is added before the main menu so that it sits beneath the menu.
            ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
            ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
            // Clearing the flag first keeps the next frame from adding a second menu.
            if (returnToMenu)
            {
                returnToMenu = false;
                ExitScreen();
                ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
                ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);
            }

            if (saveHighscores)
            {
                System.Threading.Thread.Sleep(500);

                saveHighscores = false;
                // The request is made only when the first controlling player is able to save.
                if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
                {
                    DoubleVision.ScoreSaveRequested = true;
                }
            }

            lastEntry = SelectedEntry;
            
        }
        

        /// <summary>
        /// Draws the Results Screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            SpriteBatch s = ScreenManager.SpriteBatch;
            s.Begin();
            // Drawn after the fade and before base.Draw, so the entries appear on top of the
            // image.
            s.Draw(bgTexture, DoubleVision.fullScreen, Color.White);
            s.End();
            // Rest of drawing handled by base code
            base.Draw(gameTime);
        }
    }
}

/*
 * Popup shown when a game ends, drawing a win image over a darkened back buffer with a menu of two
 * entries. The first entry shows the winner text and is not selectable, so MenuScreen.Update moves
 * the selection onto the return entry. The win sound plays when the screen is built. On the first
 * Update, outside freeplay, the screen waits half a second and then requests a score save if the
 * controlling player can save. Both selecting the return entry and the static returnToMenu flag
 * close the screen and push a background and a main menu for controllingPlayer[0].
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace DoubleVision
{
    class WinMenuScreen : MenuScreen
    {
        ContentManager content;
        private Texture2D bgTexture;
        bool saveHighscores = true;
        /// <summary>
        /// Static, so any code can set it to send the current win screen back to the main menu;
        /// Update clears it after acting on it so the screens are not added again on later frames.
        /// </summary>
        public static bool returnToMenu;
        int lastEntry;
        
        public WinMenuScreen(string Winner) : base("")
        {
            MenuEntry WinnerEntry = new MenuEntry(Winner);
            WinnerEntry.Selectable = false;
            MenuEntry quitGameMenuEntry = new MenuEntry("Return to the main menu");
            
            quitGameMenuEntry.Selected += quitEntrySelected;

            MenuEntries.Add(WinnerEntry);
            MenuEntries.Add(quitGameMenuEntry);
            this.IsPopup = true;

            // saveHighscores starts true, and clearing it here means Update never makes a save
            // request in freeplay.
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Freeplay) //Don't save highscorse if freeplay
                saveHighscores = false;
            if(DoubleVision.SoundON)
                DoubleVision.Sounds.PlaySound("dv_WinGame");
            

        }



        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);

            content.RootDirectory = "Content";
            bgTexture = content.Load<Texture2D>("MenuGraphics\\win");
            
        }

        public override void UnloadContent()
        {
            content.Unload();
        }
        

        void quitEntrySelected(object sender, EventArgs e)
        {
            DoubleVision.currentLevelNumber = 0;
            DoubleVision.ResetGame = true;
            ExitScreen();
            // The background screen is added before the main menu so the menu sits above it.
            ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
            ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus,coveredByOtherScreen);
            if (returnToMenu)
            {

                returnToMenu = false;
                ExitScreen();
                ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
                ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);

            }
                
           if (saveHighscores == true)
            {
                
                // Runs only once, because saveHighscores is cleared straight afterwards; the save
                // itself is not done here but requested through ScoreSaveRequested.
                Thread.Sleep(500);//sleep
                saveHighscores = false;

                if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
                    DoubleVision.ScoreSaveRequested = true;

            }

           lastEntry = this.SelectedEntry;

        }

        public override void Draw(GameTime gameTime)
        {

            // Integer arithmetic darkens the screen to two thirds of the transition alpha: at full
            // alpha 255 the fade amount is 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            spriteBatch.Draw(bgTexture, DoubleVision.fullScreen, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}

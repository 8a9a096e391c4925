using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DoubleVision
{
    /// <summary>
    /// Full-screen help picture. It closes when selected, on Back, or after a given number of
    /// seconds.
    /// </summary>
    class HelpScreen : MenuScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;

        /// <summary>
        /// -1 means no time limit; any other value is a number of seconds left.
        /// </summary>
        private float _menuDuration = -1;
        private string _contentName = "";

        #region Initialization
        public HelpScreen(float duration, string textureName)
            : base("")
        {
            DoubleVision.SetPresence(GamerPresenceMode.InHelp);

            _contentName = textureName;
            _menuDuration = duration;
            
            // Create our menu entries.
            MenuEntry text = new MenuEntry("");
            // One blank entry, so that pressing Select closes the screen.
            text.Selected += blankEntrySelected;
            MenuEntries.Add( text );
        }
        #endregion

        #region load/unload
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            if ( content == null )
            {
                // The screen has its own content manager, so UnloadContent frees only this
                // picture.
                content = new ContentManager( ScreenManager.Game.Services, "Content" );
            }
            
            // Create a new content manager to load content used just by this screen.
            backgroundTexture = content.Load<Texture2D>( _contentName );
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of this screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            double ms = gameTime.ElapsedGameTime.TotalMilliseconds;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // update
            if ( _menuDuration > 0 )
            {
                // Elapsed milliseconds times 0.001 gives seconds: a 16.7 ms frame takes off about
                // 0.0167.
                _menuDuration -= (float)(0.001f * ms);
            }
            // The -1 check keeps screens without a time limit open. Timed screens close once the
            // count reaches zero or goes past it.
            if ( _menuDuration != -1 && _menuDuration <= 0 )
            {
                ExitScreen();
            }
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The picture fades in and out with the screen transition. No menu entries are drawn,
            // since base.Draw is not called.
            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, DoubleVision.safeBounds, color);
            spriteBatch.End();
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Handles the Back button and Esc keypress.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ExitMessageBoxAccepted(object sender, System.EventArgs e)
        {
            // Quits the whole game, not just this screen.
            ScreenManager.Game.Exit();
        }

        void blankEntrySelected(object sender, System.EventArgs e)
        {
            this.ExitScreen();
        }
        #endregion
    }
}

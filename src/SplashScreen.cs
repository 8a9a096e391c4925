/*
 * Shows one full-screen image for a set number of seconds, plays the logo sound once and then
 * closes itself. Input is turned off, so the screen ends only when its timer runs out. When it
 * closes it sets the global splashDone flag so that the rest of the game knows the logos are
 * finished.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace DoubleVision
{
    /// <summary>
    /// The Game Logo Screen
    /// Contains it's own content!
    /// And has a set duration.
    /// </summary>
    class SplashScreen : MenuScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;
        private bool soundPlayed;

        /// <summary>
        /// In seconds; -1 means no timer, and the screen then never closes by itself.
        /// </summary>
        private float _menuDuration = -1;
        private string _contentName = "";

        public SplashScreen(float duration, string textureName)
            : base("")
        {
            this._contentName = textureName;
            this._menuDuration = duration;

            // A single blank entry, so the menu has one entry that shows nothing.
            MenuEntry blankEntry = new MenuEntry("");
            MenuEntries.Add(blankEntry);
            AllowInput = false;

        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(
                      ScreenManager.Game.Services, "Content");
            //Load the splash texture
            backgroundTexture = content.Load<Texture2D>(_contentName);

        }

        public override void UnloadContent()
        {
            //Unload the texture
            content.Unload();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            double delta = gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Plays on the first Update only, whether or not sound is on at that moment.
            if (!soundPlayed)
            {
                soundPlayed = true;
                if (DoubleVision.SoundON)
                {
                    DoubleVision.Sounds.PlaySound("Logo");
                }

            }
            // Elapsed milliseconds are converted to seconds; with a 3 second duration and 16.67 ms
            // frames about 0.0167 is taken off each frame, so it ends after about 180 frames.
            if (_menuDuration > 0)
            {
                //minus seconds from a timer to make sense
                _menuDuration -= (float)(0.001f * delta);
            }
            // A duration of 0, or any negative value other than -1, closes the screen on the first
            // Update; the IsExiting check stops OnCancel from being called again while the screen
            // fades out.
            if (_menuDuration != -1 && _menuDuration <= 0 && !IsExiting)
            {
                OnCancel();
            }

            

        }

        public override void Draw(GameTime gameTime)
        {
            // The base draws first, so the fade and the image are drawn over anything it draws.
            base.Draw(gameTime);
            //Fade alphas
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            SpriteBatch s = ScreenManager.SpriteBatch;
            Color c = new Color(255, 255, 255, TransitionAlpha);
            //draw the texture
            s.Begin();
                s.Draw(backgroundTexture, DoubleVision.fullScreen, c);
            s.End();
        }

        protected override void OnCancel()
        {
            //set the global bool so the game knows the logos are over.
            DoubleVision.splashDone = true;
            // The flag is set before the base cancel runs.
            base.OnCancel();
        }

    }
}

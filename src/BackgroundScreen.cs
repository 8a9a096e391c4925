using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace DoubleVision
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        ContentManager content;

        Texture2D backgroundTexture;
        Texture2D scrollingTexture;

        #region Background changing

        ///VALUES FOR THE SCROLLING IMAGE AS WELL AS CONTENT MANAGEMENT///
        
        //Position of the scrolling image on the screen.
        Vector2 screenpos;
        /// <summary>
        /// Each origin centres the texture across the scroll axis. Each size vector is one texture
        /// length along that axis, used to place the neighbouring copies.
        /// </summary>
        Vector2 vOrigin;
        Vector2 vTexturesize;
        Vector2 hOrigin;
        Vector2 hTexturesize;
        bool vScroll;


        /// <summary>
        /// Assigning either name through its property calls LoadContent straight away. The screen
        /// must already have a ScreenManager, because the first load builds the ContentManager from
        /// it.
        /// </summary>
        private string _scrollingContentName = "MenuGraphics/scrollingbackground";
        /// <summary>
        /// Changes the background image to a new one and reloads the content.
        /// </summary>
        public string contentName
        {
            //this is set to the original image unless a new one is called
            get { return _contentName; }
            set
            {
                _contentName = value;
                this.LoadContent();
            }

        }

        private string _contentName = "MenuGraphics/background";

        /// <summary>
        /// Changes the scrolling image to a new one and reloads the content.
        /// </summary>
        public string scrollingContentName
        {
            //this is set to the original image unless a new one is called
            get { return _scrollingContentName; }
            set
            {
                _scrollingContentName = value;
                this.LoadContent();
            }
        }

        #endregion
        /// <summary>
        /// Class Constructors
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public BackgroundScreen(string textureName)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            this._contentName = textureName;
        }


        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            //Loads the images froms the content folder
            backgroundTexture = content.Load<Texture2D>(_contentName);
            scrollingTexture = content.Load<Texture2D>(_scrollingContentName);

            //Loads data-references for stuff.. needs to be reloaded when called again
            vOrigin = new Vector2(scrollingTexture.Width / 2, 0);
            hOrigin = new Vector2(0, scrollingTexture.Height / 2);

            // Every reload puts the scroll back at screen centre, so changing an image restarts
            // the scroll.
            screenpos = new Vector2(DoubleVision.fullScreen.Width / 2, DoubleVision.fullScreen.Height / 2);
            vTexturesize = new Vector2(0, scrollingTexture.Height);
            hTexturesize = new Vector2(scrollingTexture.Width, 0);

        }

        /// Unloads the content.
        public override void UnloadContent()
        {
            content.Unload();
        }


        /// <summary>
        /// Updates the scrolling... thingy image
        /// </summary>
        public void UpdateX(float deltaX)
        {
            // Wraps modulo the texture width. Float % keeps the sign of the left side, so a
            // negative total stays in (-width, 0]. For example, width 512 with X=510 and a delta
            // of 5 gives 3.
            vScroll = false;
            screenpos.X += deltaX;
            screenpos.X = screenpos.X % scrollingTexture.Width;
        }
        public void UpdateY(float deltaY)
        {
            vScroll = true;
            screenpos.Y += deltaY;
            screenpos.Y = screenpos.Y % scrollingTexture.Height;
        }
        
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Moves half a pixel per Update call and is not scaled by elapsed time.
            UpdateY(.5f);
            
            

            // Passes false for coveredByOtherScreen, so menus on top never start this screen's
            // transition off.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws Backgrounds
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch s = this.ScreenManager.SpriteBatch;

            byte fade = (byte)TransitionAlpha;

            // Additive blending, with the colour set to (fade,fade,fade), fades the images up from
            // black instead of through alpha. Additive blending is order-independent, so drawing
            // the fixed image last does not hide the scroll.
            s.Begin(SpriteSortMode.Deferred, BlendState.Additive);

            Color col = new Color(fade, fade, fade);

            //Draw scrolling textures at three positions, centre, one screenHeight positive from centre, one from negative
            //Because thats how infinite scroll works
            s.Draw(scrollingTexture, screenpos + (vScroll ? vTexturesize : hTexturesize), null, col, 0, vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);

            if (screenpos.X < DoubleVision.fullScreen.Width)
            {
                s.Draw(scrollingTexture, screenpos, null, col, 0, vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);
            }

            s.Draw(scrollingTexture, screenpos - (vScroll ? vTexturesize : hTexturesize), null, col, 0, vScroll ? vOrigin : hOrigin, 1, SpriteEffects.None, 0);
            s.Draw(backgroundTexture, DoubleVision.fullScreen, new Color(fade, fade, fade));

            s.End();

        }
    }
}

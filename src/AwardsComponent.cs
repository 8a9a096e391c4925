/*
 * UnlockAward stores the award, restarts the countdown, then notifies subscribers. Update
 * subtracts each frame's elapsed time and clears the award once the countdown reaches zero or
 * below. Draw renders the award only while one is stored. Unlocking again before the time runs out
 * replaces the shown award and restarts the full countdown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleVision
{
    /// <summary>
    /// Holds the game's awards. Unlocking one raises AwardUnlocked and shows the award's picture
    /// and name on screen for a few seconds.
    /// </summary>
    public class AwardsComponent : DrawableGameComponent
    {
        /// <summary>
        /// At a steady 1/60 second per frame, the countdown runs out after about 180 Updates.
        /// </summary>
        const float ShowSeconds = 3f;

        SpriteBatch spriteBatch;
        Award shownAward;
        float shownTime;

        public List<Award> Awards { get; private set; }

        public event EventHandler<AwardUnlockedEventArgs> AwardUnlocked;

        public AwardsComponent(Game game)
            : base(game)
        {
            Awards = new List<Award>();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Textures load only for awards already in the list when content loads; Draw skips an
            // award whose texture is still null and shows its name alone.
            foreach (Award award in Awards)
            {
                award.LoadTexture(Game.Content);
            }
        }

        public void UnlockAward(Award award)
        {
            shownAward = award;
            shownTime = ShowSeconds;

            if (AwardUnlocked != null)
                AwardUnlocked(this, new AwardUnlockedEventArgs(award));
        }

        public override void Update(GameTime gameTime)
        {
            if (shownAward != null)
            {
                shownTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (shownTime <= 0)
                    shownAward = null;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (shownAward == null)
                return;

            // The anchor is 32 pixels right of and 96 above the safe area's lower-left corner; the
            // picture fills a 64-pixel square there and the text starts 80 right, 16 down.
            Vector2 position = new Vector2(DoubleVision.safeBounds.Left + 32, DoubleVision.safeBounds.Bottom - 96);
            spriteBatch.Begin();
            if (shownAward.Texture != null)
                spriteBatch.Draw(shownAward.Texture, new Rectangle((int)position.X, (int)position.Y, 64, 64), Color.White);
            spriteBatch.DrawString(DoubleVision.Font_Menu, "Award unlocked: " + shownAward.Name, position + new Vector2(80, 16), Color.White);
            spriteBatch.End();
        }
    }
}

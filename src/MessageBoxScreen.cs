/*
 * Shows a modal message centred on the screen and raises Accepted or Cancelled when the player
 * confirms or backs out. By default a line of usage text about the A and B buttons is added to the
 * message. In both cases the handler runs first, then the select or cancel sound plays when sound
 * is on, and the screen closes. Drawing darkens the screens beneath, puts a padded gradient box
 * behind the text and draws the text twice to give it a shadow.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleVision
{
    class MessageBoxScreen : GameScreen
    {

        string message;
        Texture2D gradientTexture;

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        public MessageBoxScreen(string message)
            : this(message, true)
        { }

        /// <summary>
        /// With includeUsageText false the message is shown exactly as given.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText)
        {
            if (includeUsageText)
                this.message = message + "\nA button = ok" + "\n" + "B button = cancel";
            else
                this.message = message;

            IsPopup = true;
            

            // Short 0.2 second transitions, so the box fades in and out quickly.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

        }

        public override void LoadContent()
        {
            // Loaded through the game's shared content manager, and this screen has no
            // UnloadContent override, so the gradient is never released here.
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("MenuGraphics/gradient");
        }
        public override void HandleInput(InputState input)
        {
            // Select is checked first, so if both inputs arrive in one frame only Accepted is
            // raised.
            if (input.MenuSelect)
            {
                // The event is raised before ExitScreen, so handlers can add new screens while
                // this one is still in the list.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
                if (DoubleVision.SoundON)
                {
                    DoubleVision.Sounds.PlaySound("dv_menuSelect");
                }
                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);
                if (DoubleVision.SoundON)
                {
                    DoubleVision.Sounds.PlaySound("dv_menuCancel");
                }
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = DoubleVision.Font_Menu.MeasureString(message);
            // For a 1280x720 viewport and a 400x100 message this gives (440, 310).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // Continuing that example, the box is 408, 294, 464 wide and 132 high: 32 pixels of
            // padding at the sides and 16 at the top and bottom.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                          (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2,
                                                          (int)textSize.Y + vPad * 2);

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);

            // Draw the message box text.
            color = new Color(0, 0, 0, TransitionAlpha);
            // A black copy 2 pixels down and right is drawn first and the white text on top,
            // giving a drop shadow.
            spriteBatch.DrawString(DoubleVision.Font_Menu, message, textPosition + new Vector2(2, 2), color);

            color = new Color(255, 255, 255, TransitionAlpha);
            spriteBatch.DrawString(DoubleVision.Font_Menu, message, textPosition, color);

            spriteBatch.End();
        }
    }
}

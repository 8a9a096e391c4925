/*
 * Popup shown before play that draws a full-screen info image and waits for any of the four
 * players to press A, Start or the keyboard A key. The first player found pressing becomes the
 * controlling player, is stored in DoubleVision.controllingPlayer[0], and the player lock is set.
 * The screen then closes through OnCancel, which also marks the save note as done. Its single
 * blank menu entry is wired to the same cancel path, and normal cancel input is disabled.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;

namespace DoubleVision
{
    /// <summary>
    /// Info popup shown before play; the first player to press a button
    /// becomes the controlling player.
    /// </summary>
    class StartupScreen : MenuScreen
    {
        #region Initialization
        float scale = 1.5f;
        ContentManager content;
        private Texture2D bgTexture;

        public override void LoadContent()
        {
            base.LoadContent();

            // The content manager is created once and reused if LoadContent runs again;
            // UnloadContent releases everything loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);

            content.RootDirectory = "Content";

            bgTexture = content.Load<Texture2D>("InfoWindow");

        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public StartupScreen()
            : base("")
        {
            scale = 1.5f;
            this.IsPopup = true;

            MenuEntry writeSaveNote = new MenuEntry("", new Vector2(610, 350));
            writeSaveNote.DropShadow = true;
            // Selecting the only entry goes through OnCancel, so it closes the screen the same way
            // a button press does.
            writeSaveNote.Selected += OnCancel;
            MenuEntries.Add(writeSaveNote);
            // With cancelling disabled, the back or cancel input cannot dismiss the screen; only
            // the button scan in HandleInput and selecting the entry end it.
            AllowCancel = false;

            
            



        }



        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // The background is drawn in its own batch before base.Draw, so the menu entries
            // render over it.
            spriteBatch.Draw(bgTexture, DoubleVision.fullScreen, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
            
        }
        #endregion

        #region Handle Input

        protected override void OnCancel()
        {
            DoubleVision.saveNoteDone = true;
            base.OnCancel();
        }
        public override void HandleInput(InputState input)
        {
            PlayerIndex player = PlayerIndex.One;
            bool pressed = false;
                // Players are checked from One to Four and the loop stops at the first match, so
                // if several press in the same frame the lowest index wins.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    GamePadButtons buttons = input.CurrentGamePadStates[(int)i].Buttons;

                    if (!(buttons.A == ButtonState.Pressed || input.CurrentKeyboardStates[(int)i].IsKeyDown(Keys.A) ||
                        buttons.Start == ButtonState.Pressed))
                    {
                        continue;
                    }

                    pressed = true;
                    player = i;
                    break;
                }
                if (pressed)
                {
                    DoubleVision.controllingPlayer[0] = player;
                    this.ControllingPlayer = DoubleVision.controllingPlayer[0];
                    DoubleVision.PlayerLocked = true;
                    OnCancel();
                }

            base.HandleInput(input);
        }
        #endregion

    }
}

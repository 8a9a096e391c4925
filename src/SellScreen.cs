/*
 * A popup trial screen that shows a full-screen sales image and sends the player to the
 * marketplace when the first controlling player presses X. If that profile cannot buy, it shows a
 * message box instead, and a flag stops more boxes from opening until that box is accepted or
 * cancelled. Each Update closes the screen once the game is no longer in trial mode. Backing out
 * returns the player to a fresh main menu with the level reset to zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace DoubleVision
{
    /// <summary>
    /// The Selling screen, enters xbox marketplace urges user to buy
    /// </summary>
    class SellScreen : MenuScreen
    {
        ContentManager content;
        Texture2D bgTexture;
        /// <summary>
        /// Set when the cannot-buy message box opens and cleared by either of its handlers.
        /// </summary>
        bool PopupShown = false;

        public override void LoadContent()
        {
            base.LoadContent();
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services);
            content.RootDirectory = "Content";

            bgTexture = content.Load<Texture2D>("SellScreen");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }



        /// <summary>
        /// Constructor.
        /// </summary>
        public SellScreen()
            : base("")
        {
            // As a popup it is drawn over the screens beneath it, which Draw then darkens.
            IsPopup = true;
        }

        

        /// <summary>
        /// When we press back on this screen, we quit back to the menu
        /// </summary>
        protected override void OnCancel()
        {
            // The level number and reset flag are set before the menu screens are added, so the
            // next game starts from level 0.
            DoubleVision.currentLevelNumber = 0;
            DoubleVision.ResetGame = true;

            ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen("MenuGraphics/background"), DoubleVision.controllingPlayer[0]);
            ScreenManager.AddScreen(new MainMenuScreen(), DoubleVision.controllingPlayer[0]);


            base.OnCancel();
        }


        public override void HandleInput(InputState input)
        {
            //Purchasing requires a profile that is allowed to buy content
            if (ControllingPlayer == DoubleVision.controllingPlayer[0])
            {
                // Only input from the controlling player's own pad is read, and only when that
                // player is the first controlling player.
                if (input.CurrentGamePadStates[(int)ControllingPlayer].Buttons.X == ButtonState.Pressed)
                { //if button is pressed not held
                    // Acts only on the frame where X changes from released to pressed, so holding
                    // the button does not open the marketplace or message box over and over.
                    if (input.LastGamePadStates[(int)ControllingPlayer].Buttons.X == ButtonState.Released)
                    {
                        if (!DoubleVision.CanPlayerBuyGame(DoubleVision.controllingPlayer[0]))
                        {
                            // Without this guard each new press while the box is open would add
                            // another box.
                            if (!PopupShown)
                            {
                                //Explain cannot buy with profile, recommend another profile.
                                PopupShown = true;
                                MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("You cannot purchase content\n with this account, please\n sign in with a different profile.\n Or purchases will be disabled.");
                                confirmQuitMessageBox.Accepted += QuitMessageBoxAccepted;
                                confirmQuitMessageBox.Cancelled += MessageBoxCanceled;
                                ScreenManager.AddScreen(confirmQuitMessageBox, DoubleVision.controllingPlayer[0]);
                                
                            }
                        }
                        else
                        {
                        //Show the marketplace
                            Guide.ShowMarketplace(DoubleVision.controllingPlayer[0]);
                        }
                    }
                }
            }
          
            // Called after the X check, so the base menu still handles its usual input on the same
            // frame.
            base.HandleInput(input);

            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Once the game has been bought, trial mode ends and this screen closes by itself.
            if (!Guide.IsTrialMode)
            {
                this.ExitScreen();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        void QuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Opens the sign-in guide with one pane and without limiting it to online profiles, so
            // the player can change profile before trying to buy again.
            Guide.ShowSignIn(1, false);
            PopupShown = false;

        }
        void MessageBoxCanceled(object sender, EventArgs e)
        {
            // Either handler clears the flag, so a later X press can open the box again.
            PopupShown = false;
        }
        /// <summary>
        /// Draws the Sell Screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            SpriteBatch s = ScreenManager.SpriteBatch;
            s.Begin();
            s.Draw(bgTexture, DoubleVision.fullScreen, Color.White);
            s.End();
            // Rest of drawing handled by base code
            base.Draw(gameTime);
        }
    }
}

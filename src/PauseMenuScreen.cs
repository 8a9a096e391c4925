using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;

namespace DoubleVision
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        bool entriesCentered = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() 
            : base( "Paused" )
        {
            // Presence is set once, when the screen is built, and is not restored when it closes.
            DoubleVision.SetPresence(GamerPresenceMode.Paused);

            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");
            MenuEntry BuyMenuEntry = new MenuEntry("Buy this game!");
            // Only this entry is given a drop shadow.
            BuyMenuEntry.DropShadow = true;

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            optionsMenuEntry.Selected += optionsEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            // The trial check runs once, when the screen is built, so the entry does not appear or
            // disappear if the license changes while the menu is open.
            if ( Guide.IsTrialMode )
            {
                BuyMenuEntry.Selected += purchaseGame;
            }

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add( BuyMenuEntry );
            }

        }

        /// <summary>
        /// Responds to user pause menu choices.
        /// </summary>
        protected override void OnCancel()
        {
            // Music is resumed only if it is turned on, so turning it off in Options while paused
            // keeps it silent.
            if ( DoubleVision.MusicON )
            {
                MediaPlayer.Resume();
            }
            DoubleVision.GamePaused = false;
            ExitScreen();
        }

        void optionsEntrySelected(object sender, System.EventArgs e)
        {
            // false tells Options not to restart the song when music is switched back on, because
            // a stage is running under this menu.
            ScreenManager.AddScreen(new OptionsMenuScreen( false ), DoubleVision.controllingPlayer[0]);
        }
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, System.EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Return to the main menu?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, DoubleVision.controllingPlayer[0]);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, System.EventArgs e)
        {
            // The loading screen clears the current screens and then shows a new background with
            // the main menu on top.
            LoadingScreen.Load(ScreenManager, false, new GameScreen[]{
                new BackgroundScreen(), 
                new MainMenuScreen() });
        }

        /// <summary>
        /// goes to the sales page for the full version
        /// </summary>
        void purchaseGame(object sender, System.EventArgs e)
        {
            // The pause menu closes once the sales screen is pushed, and GamePaused is not
            // cleared.
            this.ScreenManager.AddScreen(new SellScreen(), DoubleVision.controllingPlayer[0]);
            this.ExitScreen();
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu's background.
        /// </summary>
        public override void Draw( GameTime gameTime )
        {
            // The game behind is faded by the full transition alpha; the other menus use 2 / 3.
            ScreenManager.FadeBackBufferToBlack( TransitionAlpha );

            // Draw the menu entries on top of the background.
            base.Draw( gameTime );
        }

        #endregion
    }
}

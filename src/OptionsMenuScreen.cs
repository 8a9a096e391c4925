/*
 * Lets the player adjust the global game settings: cursor sensitivity, sound, music, music volume,
 * rumble and gameplay background. Each Update rebuilds the entry labels from the current settings.
 * Selecting an entry cycles its value with wraparound, while left and right on the thumbstick step
 * sensitivity and volume with clamping instead. HandleInput and Update both address entries by
 * index, so the order of the Add calls is fixed at 0 sensitivity, 1 sound, 2 music, 3 volume, 4
 * rumble, 5 background and 6 back. The menuMusic flag decides whether turning music back on
 * restarts a song that is already loaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DoubleVision
{
    /// <summary>
    /// The options screen lets the user adjust game options and stuff.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Whether turning music on should restart an already loaded song; the pause menu passes
        /// false.
        /// </summary>
        private bool _menuMusic = true;

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen( bool menuMusic )
            : base("Options")
        {
            DoubleVision.SetPresence( GamerPresenceMode.InOptions );

            _menuMusic = menuMusic;

            // Create our menu entries. 
            MenuEntry cursorSensitivityEntry = new MenuEntry(string.Empty);
            cursorSensitivityEntry.DropShadow = true;

            MenuEntry soundMenuEntry = new MenuEntry(string.Empty);
            soundMenuEntry.DropShadow = true;

            MenuEntry musicMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry.DropShadow = true;
            MenuEntry musicVolumeMenuEntry = new MenuEntry(string.Empty);
            musicVolumeMenuEntry.DropShadow = true;

            MenuEntry rumbleEntry = new MenuEntry( string.Empty );
            rumbleEntry.DropShadow = true;

            MenuEntry backgroundEntry = new MenuEntry( string.Empty );
            backgroundEntry.DropShadow = true;

            MenuEntry backMenuEntry = new MenuEntry("Back");
            backMenuEntry.DropShadow = true;

            cursorSensitivityEntry.Selected += cursorSensitivityEntrySelected;
            soundMenuEntry.Selected += soundEntrySelected;
            musicMenuEntry.Selected += musicEntrySelected;
            musicVolumeMenuEntry.Selected += musicVolumeEntrySelected;
            rumbleEntry.Selected += rumbleEntrySelected;
            backgroundEntry.Selected += backgroundEntrySelected;
            backMenuEntry.Selected += backEntrySelected;
            
            // This order must match the indices used in HandleInput and Update; reordering the Add
            // calls means changing both of those.
            MenuEntries.Add( cursorSensitivityEntry );
            MenuEntries.Add( soundMenuEntry );
            MenuEntries.Add( musicMenuEntry );
            MenuEntries.Add( musicVolumeMenuEntry );
            MenuEntries.Add( rumbleEntry );
            MenuEntries.Add( backgroundEntry );
            MenuEntries.Add( backMenuEntry );

        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Thumbstick left lowers sensitivity but never below 1; this applies only while entry
            // 0 is selected.
            if (input.IsNewButtonPress(Buttons.LeftThumbstickLeft, DoubleVision.controllingPlayer[0]))
            {
                if ((this.selectedEntry == 0) && (DoubleVision.cursorSensitivity > 1))
                    DoubleVision.cursorSensitivity--;

                // While entry 3 is selected, volume steps down by 0.1 and is clamped at 0; for
                // example 0.05 becomes -0.05 and is then set to 0. MediaPlayer gets the new value
                // at once.
                if ( this.selectedEntry == 3 )
                {
                    DoubleVision.MusicVolume -= 0.1f;
                    if ( DoubleVision.MusicVolume < 0 )
                    {
                        DoubleVision.MusicVolume = 0;
                    }
                    MediaPlayer.Volume = DoubleVision.MusicVolume;
                }  
            }

            if (input.IsNewButtonPress(Buttons.LeftThumbstickRight, DoubleVision.controllingPlayer[0]))
            {
                // Thumbstick right raises sensitivity but never above 10.
                if ((this.selectedEntry == 0) && (DoubleVision.cursorSensitivity < 10))
                    DoubleVision.cursorSensitivity++;
        
                if ( this.selectedEntry == 3 )
                {
                    // Volume steps up and is clamped at 1.0; for example 0.95 becomes 1.05 and is
                    // then set to 1.0.
                    DoubleVision.MusicVolume += 0.1f;
                    if ( DoubleVision.MusicVolume > 1.0f )
                    {
                        DoubleVision.MusicVolume = 1.0f;
                    }
                    MediaPlayer.Volume = DoubleVision.MusicVolume;
                }  
            }

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // This default is used for any background index outside 0 to 9.
            string displayName = "Night Life";
            switch ( GameplayScreen.CurrentBackground )
            {
                case 0:
                    displayName = "Bricks";
                    break;
                case 1:
                    displayName = "Matrix";
                    break;
                case 2:
                    displayName = "Night Life";
                    break;
                case 3:
                    displayName = "Passion";
                    break;
                case 4:
                    displayName = "Reptiled";
                    break;
                case 5:
                    displayName = "Cloudy Day";
                    break;
                case 6:
                    displayName = "Old Machine";
                    break;
                case 7:
                    displayName = "Plain and Simple";
                    break;
                case 8:
                    displayName = "Jupiter";
                    break;
                case 9:
                    displayName = "Slimed";
                    break;
                  
            }

            // Labels are rebuilt every frame, so changes made by the handlers show on the next
            // Update.
            MenuEntries[0].Text = "Cursor sensitivity: " + DoubleVision.cursorSensitivity;
            MenuEntries[1].Text = "Sound: " + (DoubleVision.SoundON ? "on" : "off");
            MenuEntries[2].Text = "Music: " + (DoubleVision.MusicON ? "on" : "off");
            // Shown as whole tenths, rounded, since a float sum such as 0.7 can be stored a bit
            // under it.
            MenuEntries[3].Text = "Music volume: " + (int)System.Math.Round(DoubleVision.MusicVolume*10);
            MenuEntries[4].Text = "Rumble: " + (DoubleVision.rumbleON ? "on" : "off");
            MenuEntries[5].Text = "Background: " + displayName;
            
            // The base update runs after the labels are set, so it works with the current text.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Handles the Back button and Esc keypress.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Change Cursor Sensitivity menu entry is selected.
        /// </summary>
        void cursorSensitivityEntrySelected(object sender, System.EventArgs e)
        {
            // Selecting sensitivity cycles it upward, for example from 10 to 11 and then wrapped
            // back to 1.
            DoubleVision.cursorSensitivity++;
            if (DoubleVision.cursorSensitivity > 10)
                DoubleVision.cursorSensitivity = 1;
        }

        /// <summary>
        /// Event handler for when the Sound menu entry is selected.
        /// </summary>
        void soundEntrySelected(object sender, System.EventArgs e)
        {
            DoubleVision.SoundON = !DoubleVision.SoundON;
        }

        /// <summary>
        /// Event handler for when the Music menu entry is selected.
        /// </summary>
        void musicEntrySelected(object sender, System.EventArgs e)
        {
            DoubleVision.MusicON = !DoubleVision.MusicON;

            if ( DoubleVision.MusicON )
            {
                // On the first enable, the song is loaded from the game's main content manager and
                // started, and both music flags are set.
                if ( DoubleVision.BackgroundMusic == null )
                {
                    DoubleVision.BackgroundMusic = this.ScreenManager.Game.Content.Load<Song>( @"Music\dv_Song1" );
                    
                    // turn it on
                    MediaPlayer.Volume = DoubleVision.MusicVolume;
                    MediaPlayer.Play( DoubleVision.BackgroundMusic );
                    DoubleVision.MusicReady = true;
                    DoubleVision.MusicPlaying = true;
                }
                else
                {
                    // When the song is already loaded it is replayed only if _menuMusic is set; in
                    // that branch MusicReady and MusicPlaying are left unchanged.
                    if ( _menuMusic )
                    {
                        MediaPlayer.Play( DoubleVision.BackgroundMusic );
                    }
                }
            }
            else
            {
                // Turning music off stops playback and clears both flags.
                MediaPlayer.Stop();
                DoubleVision.MusicReady = false;
                DoubleVision.MusicPlaying = false;
            }
        }

        /// <summary>
        /// Event handler for when the Music Volume menu entry is selected.
        /// </summary>
        void musicVolumeEntrySelected(object sender, System.EventArgs e)
        {
            // Selecting volume cycles it upward and wraps to silence once it passes 1.0; for
            // example 1.0 becomes 1.1 and is then set to 0.
            DoubleVision.MusicVolume += 0.1f;
            if ( DoubleVision.MusicVolume > 1.0f )
            {
                DoubleVision.MusicVolume = 0.0f;
            }
            MediaPlayer.Volume = DoubleVision.MusicVolume;
        }

        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        void backEntrySelected(object sender, System.EventArgs e)
        {
            this.ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Rumble menu entry is selected.
        /// </summary>
        void rumbleEntrySelected(object sender, System.EventArgs e)
        {
            DoubleVision.rumbleON = !DoubleVision.rumbleON;
        }

        /// <summary>
        /// Event handler for when the Background menu entry is selected.
        /// </summary>
        void backgroundEntrySelected(object sender, System.EventArgs e)
        {
            // Backgrounds 0 to 9 match the cases in Update's switch. Raising this maximum also
            // needs a matching name there, or the new index shows the default name.
            int MaxBackground = 9;
            GameplayScreen.CurrentBackground++;
            if ( GameplayScreen.CurrentBackground > MaxBackground )
            {
                GameplayScreen.CurrentBackground = 0;
            }
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the options screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims the screen behind by two thirds of the transition alpha before the base draws
            // the entries.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Let the base draw everything else
            base.Draw(gameTime);
        }
        #endregion
    }
}

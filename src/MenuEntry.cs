using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleVision
{
    /// <summary>
    /// One menu line, drawn either as text or as a texture. Entries built without a position are
    /// drawn where the screen's Draw call puts them. Entries with a position always use their own.
    /// </summary>
    class MenuEntry
    {
        #region Initialization

        bool dropShadow;
        /// <summary>
        /// Set to false by both position constructors. After that, Draw ignores the position
        /// argument.
        /// </summary>
        bool useDefaultPosition = true;

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;
        
        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// Custom position set by user
        /// </summary>
        Vector2 position;

        /// <summary>
        /// Texture
        /// </summary>
        Texture2D texture;
        bool useTexture = false;

        
        //Marks if the entry is selectable.  Allows the entry to be visible
        //   but not an actual part of the menu structure
        private bool isSelectable = true;
        private bool isVisible = true;

        //Signifies that we want to have our entries centered to the default position
        bool isCentered = true;

        /// <summary>
        /// Custom color
        /// </summary>
        Color customColor;
        bool useCustomDrawColor = false;
     
        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets custom position of entry
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets or sets custom color of entry
        /// </summary>
        public Color DrawColor
        {
            get { return customColor; }
            // Setting a colour also switches custom colour on for good. Only entries with their
            // own position read it.
            set { customColor = value; useCustomDrawColor = true; }
        }

        /// <summary>
        /// Gets or sets the bool which determines if the entry can be selected
        ///   This is so we can use menu entries as plain text if we want.
        /// </summary>
        public bool Selectable
        {
            get { return isSelectable; }
            set { isSelectable = value; }
        }

        /// <summary>
        /// Gets or sets the bool which determines if the entry is drawn.
        /// </summary>
        public bool Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// Gets or sets the dropshadow on the font
        /// </summary>
        public bool DropShadow
        {
            get { return dropShadow; }
            set { dropShadow = value; }
        }

        /// <summary>
        /// Gets or sets the texture
        /// </summary>
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<EventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }
        public MenuEntry(string text, Vector2 position)
        {
            this.text = text;
            this.position = position;
            useDefaultPosition = false;
        }

        /// <summary>
        /// Constructs a new menu entry with the specified texture and position
        /// </summary>
        public MenuEntry(Vector2 position, Texture2D texture)
        {
            this.texture = texture;
            this.position = position;
            useDefaultPosition = false;
            useTexture = true;
        }

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // there is no such thing as a selected entry on a prompt out
            if (isSelectable == false)
            {
                // Only the local copy changes. An unselectable entry is treated as deselected, so
                // its fade falls to 0 and it never pulses.
                if (isSelected == true)
                {
                    isSelected = false;
                }
            }
            
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in yellow, otherwise white.
            Color color = isSelected ? Color.Yellow : Color.White;
            
            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;

            // Ranges 0 to 2, so a fully selected entry scales between 1.0 and 1.1. sin(time*6)
            // repeats about every 1.05 s.
            float pulsate = (float)Math.Sin(time * 6) + 1;

            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);
            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;

            //Set origin
            Vector2 origin = new Vector2(0, DoubleVision.Font_Menu.LineSpacing / 2);



            // In this branch, position is the Draw parameter, which hides the field of the same
            // name.
            if (useDefaultPosition)
            {
                if (dropShadow && isVisible)
                {
                    // The shadow sits 1 px down and right, and it is drawn first so the text
                    // covers it.
                    spriteBatch.DrawString(DoubleVision.Font_Menu, text, new Vector2(position.X + 1, position.Y + 1), Color.Black, 0, origin, scale, SpriteEffects.None, 0);
                }
                if (isVisible)
                {
                    // Unselectable entries are always gray, even when passed as selected.
                    spriteBatch.DrawString(DoubleVision.Font_Menu, text, new Vector2(position.X, position.Y), isSelectable ? color : Color.Gray, 0, origin, scale, SpriteEffects.None, 0);
                }
            }
            else
            {   //draw using custom position and texture, useful when debugging and overriding properties
                if (useTexture)
                {
                    // Texture entries ignore the selection colour and the transition alpha. They
                    // use white or the custom colour.
                    Color drawColor = useCustomDrawColor ? customColor : Color.White;                   
                    if (isVisible)
                    {
                        spriteBatch.Draw(texture, this.position, null, isSelectable ? drawColor : Color.Gray, 0, origin, scale, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    if (dropShadow && isVisible)
                    {    
                        spriteBatch.DrawString(DoubleVision.Font_Menu, text, new Vector2(Position.X + 1, Position.Y + 1), Color.Black, 0, origin, scale, SpriteEffects.None, 0);
                    }

                    // A custom colour replaces both the yellow/white selection colour and its
                    // transition alpha.
                    Color drawColor = useCustomDrawColor ? customColor : color;

                    if (isVisible)
                    {
                        spriteBatch.DrawString(DoubleVision.Font_Menu, text, new Vector2(this.position.X, this.position.Y), 
                                                isSelectable ? drawColor : Color.Gray, 0, origin, scale, SpriteEffects.None, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Line spacing is used for every entry, texture entries included.
            return DoubleVision.Font_Menu.LineSpacing;
        }

        
    }
}

/*
 * Base class for screens that show a vertical list of menu entries under a centred title.
 * HandleInput moves the selection with wrap-around, skips entries that are not selectable, plays
 * navigation sounds and forwards select and cancel to virtual hooks. Update moves the selection
 * onto the first selectable entry and tells each entry whether it is highlighted. Draw centres
 * each entry horizontally, stacks entries down from a start Y, slides them sideways during
 * transitions, and draws the title with a drop shadow. Subclasses fill MenuEntries in their
 * constructor and can switch off input or cancelling through the AllowInput and AllowCancel flags.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
namespace DoubleVision
{
    abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index into menuEntries of the highlighted entry; the public field and the SelectedEntry
        /// property read and write the same value.
        /// </summary>
        public int selectedEntry = 0;
        string menuTitle;
        /// <summary>
        /// Only the Y component is used by Draw, as the first entry's top edge; X is replaced by
        /// horizontal centring.
        /// </summary>
        private Vector2 _startPosition = new Vector2(100, 250);
        protected bool AllowInput
        {
            set { _AllowInput = value; }
            get { return _AllowInput; }
        }
        bool _AllowInput = true;
        protected bool AllowCancel
        {
            set { _AllowCancel = value; }
            get { return _AllowCancel; }
        }
        bool _AllowCancel = true;
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }
        protected int SelectedEntry
        {
            get { return selectedEntry; }
            set { selectedEntry = value; }
        }
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        /// <summary>
        /// Used by menus without a title: the title is blank and entries start at the given
        /// position's Y instead of 250.
        /// </summary>
        public MenuScreen(Vector2 startPosition)
        {
            this.menuTitle = "";
            this._startPosition = startPosition;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void HandleInput(InputState input)
        {
            if (MenuEntries.Count > 0)
            {
                // Returning here also skips the cancel check below, so with input disallowed a
                // menu that has entries cannot be cancelled either; a menu with no entries still
                // can be.
                if (!_AllowInput) return;
                if (input.MenuUp)
                {
                    bool choiceMade = false;
                    // Keeps stepping up, wrapping from index 0 to the last entry, until a
                    // selectable entry is reached. With three entries and entry 2 not selectable,
                    // pressing up from 0 goes to 2 and then on to 1.
                    while (!choiceMade)
                    {
                        selectedEntry--;
                        if (selectedEntry < 0)
                            selectedEntry = menuEntries.Count - 1;
                        choiceMade = menuEntries[selectedEntry].Selectable;
                    }
                    if(DoubleVision.SoundON)
                        DoubleVision.Sounds.PlaySound("dv_menuNavigate");
                }
                // Mirror of the up case: steps down and wraps from the last index back to 0 until
                // a selectable entry is found.
                if (input.MenuDown)
                {
                    bool choiceMade = false;
                    while (!choiceMade)
                    {
                        selectedEntry++;
                        if (selectedEntry >= menuEntries.Count)
                            selectedEntry = 0;
                        choiceMade = menuEntries[selectedEntry].Selectable;
                    }
                    if (DoubleVision.SoundON)
                        DoubleVision.Sounds.PlaySound("dv_menuNavigate");
                }
                if (input.MenuSelect)
                {
                    if (DoubleVision.SoundON)
                        DoubleVision.Sounds.PlaySound("dv_menuSelect");
                    OnSelectEntry(selectedEntry);
                }
            }
            if (input.MenuCancel && _AllowCancel)
            {
                if (DoubleVision.SoundON)
                    DoubleVision.Sounds.PlaySound("dv_menuCancel");
                OnCancel();
            }
        }
        /// <summary>
        /// The entry acted on is the current selectedEntry, so a subclass that overrides this is
        /// handed the same index that HandleInput passed in.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex)  
        {
            if (menuEntries.Count > 0)
            {
                menuEntries[selectedEntry].OnSelectEntry();
            }
        }
        protected virtual void OnCancel()
        {
            ExitScreen();
        }
        /// <summary>
        /// Has the signature of an event handler so it can be attached directly to a MenuEntry's
        /// Selected event, letting a menu entry close the screen.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            
            if (menuEntries.Count > 0) 
            {
                // If the current selection is not selectable, the first selectable entry met in
                // the loop becomes the selection. With entries [not selectable, selectable] and
                // selectedEntry 0, it moves to 1 when i is 1.
                bool foundSelectable = menuEntries[selectedEntry].Selectable;

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    if(!foundSelectable)
                    {
                        foundSelectable = menuEntries[i].Selectable;
                        if (foundSelectable)
                        {
                            selectedEntry = i;
                        }

                    }
                    
                    // Entries are highlighted only while this screen is active, so a covered or
                    // transitioning menu shows no selection.
                    bool isSelected = IsActive && (i == selectedEntry);
                    menuEntries[i].Update(this, isSelected, gameTime);
                }
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Squaring the transition position eases the slide: at position 0.5 the offset is
            // 0.25, which moves entries 64 pixels left while transitioning on and 128 while
            // transitioning off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = new Vector2();
            Vector2 textPosition = new Vector2();
          
            spriteBatch.Begin();
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                textSize = DoubleVision.Font_Menu.MeasureString(menuEntry.Text);
                // Only the X of this centred position is kept; the row's Y comes from the start Y
                // plus the entry index times the entry height.
                textPosition = (viewportSize - textSize) / 2;
                Vector2 position = new Vector2(textPosition.X,
                                               _startPosition.Y + i * menuEntry.GetHeight(this));
                if (this.ScreenState == ScreenState.TransitionOn)
                {
                    position.X = position.X - transitionOffset * 256;
                }
                else
                {
                    position.X = position.X - transitionOffset * 512;
                }
                bool isSelected = IsActive && (i == selectedEntry);
                menuEntry.Draw(this, position, isSelected, gameTime);
            }
            textSize = DoubleVision.Font_Menu.MeasureString(menuTitle);
            textPosition = (viewportSize - textSize) / 2;
            // The title sits at the top of the safe area and, below, rises by up to 100 pixels as
            // the screen transitions.
            Vector2 titlePosition = new Vector2(textPosition.X, DoubleVision.safeBounds.Top);
            Vector2 titleOrigin = new Vector2();
            Color titleColor;

            titleColor = new Color(255, 255, 255, TransitionAlpha);

            float titleScale = 1.25f;
            titlePosition.Y -= transitionOffset * 100;

            // The black copy is drawn 2 pixels lower before the white copy, so the white title
            // lands on top and the black shows as a shadow beneath it.
            spriteBatch.DrawString(DoubleVision.Font_Menu, menuTitle,
                                   new Vector2(titlePosition.X, titlePosition.Y +2),
                                   new Color(0, 0, 0, TransitionAlpha),
                                   0, titleOrigin, titleScale,
                                    SpriteEffects.None, 0);
            spriteBatch.DrawString(DoubleVision.Font_Menu, menuTitle,
                                   titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

    }
}

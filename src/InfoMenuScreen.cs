/*
 * A CONGRATULATIONS popup that shows five caller-supplied text lines over a window image, followed
 * by one selectable Continue entry. The text lines are stacked at evenly spaced heights and are
 * not selectable, so only Continue can take focus. Choosing Continue or cancelling both reach
 * OnCancel, which requests a score save when the controlling player can save and sets
 * WinMenuScreen.returnToMenu. It then hands over to the base cancel. The caller's content manager
 * is only used to load the window texture in the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DoubleVision
{
    class InfoMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public InfoMenuScreen(string line1,
                              string line2,
                              string line3,
                              string line4,
                              string line5,
                              ref ContentManager content)
            : base("CONGRATULATIONS!!!")
        {
            IsPopup = true;
            // Each line sits at y = 140 + 40 * i at x = 100, which puts the five lines at 140,
            // 180, 220, 260 and 300.
            float vStart = 140f;
            int vOffset = 40;
            
            int i = 0;
            MenuEntry text_line1 = new MenuEntry(line1, new Vector2(100, vStart + (vOffset * i)));
            text_line1.Selectable = false;
            text_line1.DropShadow = true;
            i++;
            
            MenuEntry text_line2 = new MenuEntry(line2, new Vector2(100, vStart + ( vOffset * i )));
            text_line2.Selectable = false;
            text_line2.DropShadow = true;
            i++;
            
            MenuEntry text_time = new MenuEntry(line3, new Vector2(100, vStart + (vOffset * i)));
            text_time.Selectable = false;
            text_time.DropShadow = true;
            i++;
            
            MenuEntry text_deduction = new MenuEntry(line4, new Vector2(100, vStart + (vOffset * i)));
            text_deduction.Selectable = false;
            text_deduction.DropShadow = true;
            i++;
            
            MenuEntry text_totalscore = new MenuEntry(line5, new Vector2(100, vStart + (vOffset * i)));
            text_totalscore.Selectable = false;
            text_totalscore.DropShadow = true;
            i++;
                        
            // The window image is an entry with no text, placed at the origin and added to
            // MenuEntries ahead of the text lines.
            MenuEntry text_blank = new MenuEntry(new Vector2(0, 0), content.Load<Texture2D>(@"InfoWindow"));
            text_blank.Selectable = false;
            
            // The only selectable entry, placed at the fixed position 610, 350.
            MenuEntry continueEntry = new MenuEntry("Continue...", new Vector2(610, 350));
            continueEntry.DropShadow = true;

            // Hook up menu event handlers.
            continueEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(text_blank);
            MenuEntries.Add(text_line1);
            MenuEntries.Add(text_line2);
            MenuEntries.Add(text_time);
            MenuEntries.Add(text_deduction);
            MenuEntries.Add(text_totalscore);
            MenuEntries.Add(continueEntry);

        }


        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // Dims what is behind the popup by two thirds of the transition alpha before the base
            // draws the entries.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            
            // Let the base draw everything else
            base.Draw(gameTime);
        }
        #endregion

        protected override void OnCancel()
        {
            // The save is only requested when the controlling player is able to save.
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0]))
            {
                DoubleVision.ScoreSaveRequested = true;
            }
            // A static flag is set before the base cancel runs.
            WinMenuScreen.returnToMenu = true;
            base.OnCancel();
        }

    }
}

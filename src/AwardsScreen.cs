/*
 * Shows a grid of award icons, three per row, with a selector over the current award and, beside
 * it, the owner, locked state, name, three description lines and value of that award. The AwardSet
 * passed to the constructor drives both the textures loaded in LoadContent and the text drawn each
 * frame. HandleInput moves the curAward index around a 3-by-4 grid, plays a navigation sound when
 * it changes, and opens a confirmation box for resetting. Accepting that box raises
 * DoubleVision.AwardsInitRequested and closes the screen. Draw reads entries[curAward], so the set
 * must hold an entry for every reachable index.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace DoubleVision
{
    /// <summary>
    /// The awards screen shows the player's awards in a grid, together with
    /// the details of the selected award.
    /// </summary>
    class AwardsScreen : MenuScreen
    {
        #region Initialization Members

        /// <summary>
        /// Screen-owned content manager, created in LoadContent so that UnloadContent releases only
        /// the assets this screen loaded.
        /// </summary>
        ContentManager content;
        Texture2D backgroundTexture;
        Texture2D awardSelector;
        Texture2D awardLockedTexture;
        SpriteFont ArialFont;
        /// <summary>
        /// Kept parallel to myAwards.entries: slot i holds the texture of entry i, or null when it
        /// failed to load, so Draw can pair them by position.
        /// </summary>
        List<Texture2D> awardTextures = new List<Texture2D>();
        DoubleVision.AwardSet myAwards = new DoubleVision.AwardSet();
        /// <summary>
        /// Index of the selected award, kept between 0 and 11 by HandleInput; its row is curAward /
        /// 3 and its column curAward % 3.
        /// </summary>
        int curAward = 0;
        /// <summary>
        /// Value of curAward before the current HandleInput call, compared at the end to decide
        /// whether to play the navigation sound.
        /// </summary>
        int lastAward = 0;

        #endregion
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public AwardsScreen(DoubleVision.AwardSet awardSet) : base("")
        {
            DoubleVision.SetPresence(GamerPresenceMode.AtMenu);

            // Create our menu entries.
            MenuEntry blankEntry = new MenuEntry("");
            // The menu holds a blank entry followed by Back; the blank entry's handler does
            // nothing.
            MenuEntry backEntry = new MenuEntry("Back");


            // Hook up menu event handlers.
            blankEntry.Selected += blankEntrySelected;
            backEntry.Selected += backEntrySelected;


            // Add entries to the menu.

            this.MenuEntries.Add(blankEntry);
            this.MenuEntries.Add(backEntry);

            // LoadContent and Draw both read from this set.
            myAwards = awardSet;
        }



        /// <summary>
        /// Loads graphics content for this screen into its own ContentManager.
        /// Award textures that cannot be loaded are kept as empty slots.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            backgroundTexture = content.Load<Texture2D>("Awards/AwardsScreen");
            awardSelector = content.Load<Texture2D>("Awards/awardSelector");
            awardLockedTexture = content.Load<Texture2D>("Awards/award-locked");
            ArialFont = content.Load<SpriteFont>("Fonts/gamefont_large");

            foreach (DoubleVision.AwardEntry entry in myAwards.entries)
            {
                // A failing load still adds a null so later entries keep their index; Draw shows
                // the locked image for such slots.
                try
                {
                    awardTextures.Add(content.Load<Texture2D>(entry.texture));
                }
                catch
                {
                    awardTextures.Add(null);
                }
            }

        }

        /// <summary>
        /// Unload graphics content used by this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the awards screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Let the base MenuScreen handle the rest of the logic.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }



        /// <summary>
        /// Draws the awards grid, the selector and the details of the selected award.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make the menu slowly pulsate to draw attention to it.
            double time = gameTime.TotalGameTime.TotalSeconds;

            float pulsate = (float)Math.Sin(time * 6) + 1;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Dims whatever lies behind this screen to two thirds of the current transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Color color = new Color(255, 255, 255, TransitionAlpha);
            SpriteFont font = ScreenManager.Font;

            const float scaleFactor = 1.5f;
            Vector2 backDrawPosition = new Vector2(100f * scaleFactor, 150f * scaleFactor);
            // Squaring the transition position eases the slide: at position 0.5, t is 0.25, so the
            // shift is 64 while transitioning on and 128 otherwise.
            float t = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                backDrawPosition.X = backDrawPosition.X - t * 256;
            else
                backDrawPosition.X = backDrawPosition.X - t * 512;

            spriteBatch.Begin();
            // With the 1.5 scale, cells are 129 by 111 and the grid starts at (768, 144); the int
            // casts truncate the scaled values.
            int gridWidth = (int)(86f * scaleFactor);
            int gridHeight = (int)(74f * scaleFactor);
            int gridLeft = (int)(512f * scaleFactor);
            int gridTop = (int)(96f * scaleFactor);

            //BACKGROUND

            spriteBatch.Draw(backgroundTexture, DoubleVision.fullScreen, color);
            int awardX = 0;
            int awardY = 0;
            // Starts at -1 because it is incremented at the top of the loop, so the first texture
            // pairs with entry 0.
            int i = -1;
            foreach (Texture2D thisAwardTexture in awardTextures)
            {
                i++;
                // A loaded texture is shown only when its entry is unlocked; a locked entry or a
                // null slot both show the locked image. Every icon draws the 64-by-64 top-left
                // region with origin (17, 17) at 1.5 scale.
                if (thisAwardTexture != null)
                spriteBatch.Draw(
                (myAwards.entries[i].unLocked) ? thisAwardTexture : awardLockedTexture,
                new Vector2(
                gridLeft + awardX * gridWidth, gridTop + awardY * gridHeight),
                new Rectangle(0, 0, 64, 64), 
                color, 0.0f, 
                new Vector2(17.0f, 17.0f), scaleFactor, SpriteEffects.None, 0.0f);
                else
                    spriteBatch.Draw(
                awardLockedTexture,
                new Vector2(
                gridLeft + awardX * gridWidth, gridTop + awardY * gridHeight),
                new Rectangle(0, 0, 64, 64),
                color, 0.0f, 
                new Vector2(17.0f, 17.0f), scaleFactor, SpriteEffects.None, 0.0f);


                // Fills three columns per row: after column 2 the column resets and the row
                // advances, so the fourth icon lands at column 0, row 1.
                if (awardX<2)
                awardX++;
                else
                {awardX = 0; awardY++;}
            }

   


            // Maps curAward to the cell the loop above used for it; for example curAward 7 gives
            // column 1, row 2, drawn at (768 + 129, 144 + 222) = (897, 366).
            if (curAward < 3)
            { awardX = curAward; awardY = 0; }
            else if (curAward >= 3 && curAward < 6)
            { awardX = curAward - 3; awardY = 1; }
            else if (curAward >= 6 && curAward < 9)
            { awardX = curAward - 6; awardY = 2; }
            else if (curAward >= 9 && curAward < 12)
            { awardX = curAward - 9; awardY = 3; }


            // The selector uses the same source rectangle, origin and scale as the icons, so it
            // sits exactly over the selected cell.
            spriteBatch.Draw(awardSelector,
                new Vector2(
                gridLeft + awardX * gridWidth, gridTop + awardY * gridHeight),
                new Rectangle(0, 0, 64, 64),
                color, 0.0f,
                new Vector2(17.0f, 17.0f), scaleFactor, SpriteEffects.None, 0.0f);

            // Each text line is drawn twice, a black copy and then the coloured copy one unscaled
            // unit lower or to the right, which gives a drop shadow.
            spriteBatch.DrawString(ArialFont, myAwards.owner, new Vector2(50f*scaleFactor, 200f * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.owner, new Vector2(51f * scaleFactor, 201f * scaleFactor), Color.White);
            // Both status strings are ten characters long; the locked one is padded with two
            // spaces.
            string statusText = "[LOCKED]  ";
            Color statusColor = Color.Red;
            if(myAwards.entries[curAward].unLocked)
            {statusText = "[unlocked]"; statusColor = Color.Green;}

            spriteBatch.DrawString(ArialFont, statusText, new Vector2(50f * scaleFactor, 250f * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, statusText, new Vector2(50f * scaleFactor, 251f * scaleFactor), statusColor);
            // The status width, scaled by 0.7, pushes the award name to the right of the status on
            // the same row.
            Vector2 tsize = ArialFont.MeasureString(statusText)*0.7f;

            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].name, new Vector2((50f + tsize.X) * scaleFactor, 250f * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].name, new Vector2((51f + tsize.X) * scaleFactor, 251f * scaleFactor), Color.Yellow);

            tsize = ArialFont.MeasureString(myAwards.entries[curAward].descriptionLine1)*0.76f;
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine1, new Vector2(50f * scaleFactor, (250f + tsize.Y) * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine1, new Vector2(51f * scaleFactor, (251f + tsize.Y) * scaleFactor), Color.White);

            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine2, new Vector2(50f * scaleFactor, (250f + tsize.Y * 2f) * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine2, new Vector2(51f * scaleFactor, (251f + tsize.Y * 2f) * scaleFactor), Color.White);

            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine3, new Vector2(50f * scaleFactor, (250f + tsize.Y * 3f) * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].descriptionLine3, new Vector2(51f * scaleFactor, (251f + tsize.Y * 3f) * scaleFactor), Color.White);

            // The award value takes the fourth step, with "p" appended.
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].value + "p", new Vector2(50f * scaleFactor, (250f + tsize.Y * 4f) * scaleFactor), Color.Black);
            spriteBatch.DrawString(ArialFont, myAwards.entries[curAward].value + "p", new Vector2(51f * scaleFactor, (251f + tsize.Y * 4f) * scaleFactor), Color.White);
            spriteBatch.End();

        }

        #endregion
        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected award, offering
        /// to reset the awards, or cancelling the screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Remembered before any movement so the sound at the end plays only when a direction
            // actually changed the selection.
            lastAward = curAward;
            // Down moves to the same column one row lower and stops at the bottom row (9, 10, 11).
            // Each column has its own if/else chain, so one press moves one row: 0 becomes 3 in
            // the first chain, and the later chains, which test other columns, leave it alone.
            if (input.MenuDown)
                 { if (curAward == 0) curAward = 3;
                else if (curAward == 3) curAward = 6;
                else if (curAward == 6) curAward = 9;
                    if (curAward==1) curAward = 4;
                    else if (curAward==4) curAward = 7;
                    else if (curAward==7) curAward = 10;
                    if (curAward==2) curAward = 5;
                    else if (curAward==5) curAward = 8;
                    else if (curAward==8) curAward = 11;
                
                
                }

            // Up mirrors Down and stops at the top row (0, 1, 2).
            if (input.MenuUp)
            { if (curAward == 9) curAward = 6;
            else if (curAward == 6) curAward = 3;
            else if (curAward == 3) curAward = 0;

            if (curAward == 10) curAward = 7;
            else if (curAward == 7) curAward = 4;
            else if (curAward == 4) curAward = 1;

            if (curAward == 11) curAward = 8;
            else if (curAward == 8) curAward = 5;
            else if (curAward == 5) curAward = 2;
                
            }

            // Right moves one column within the row; the else-if keeps 0 from going straight on to
            // 2, and column 2 (indexes 2, 5, 8, 11) is the edge.
            if (input.MenuRight)
            {
                if (curAward == 0) curAward = 1;
                else if (curAward == 1) curAward = 2;

                if (curAward == 3) curAward = 4;
                else if (curAward == 4) curAward = 5;

                if (curAward == 6) curAward = 7;
                else if (curAward == 7) curAward = 8;

                if (curAward == 9) curAward = 10;
                else if (curAward == 10) curAward = 11;
            }

            // Left mirrors Right and stops at column 0.
            if (input.MenuLeft)
            {
                if (curAward == 2) curAward = 1;
                else if (curAward == 1) curAward = 0;

                if (curAward == 5) curAward = 4;
                else if (curAward == 4) curAward = 3;

                if (curAward == 8) curAward = 7;
                else if (curAward == 7) curAward = 6;

                if (curAward == 11) curAward = 10;
                else if (curAward == 10) curAward = 9;
            }

            // Y on a gamepad or keyboard asks for confirmation before resetting the awards.
            var resetKey = (input.IsNewButtonPress(Buttons.Y) || input.IsNewKeyPress(Keys.Y));
            if (resetKey)
            {
                MessageBoxScreen confirmResetScreen = new MessageBoxScreen("Reset the awards?");
                confirmResetScreen.Accepted += resetMessageBoxAccepted;
                // The box is shown to the first controlling player whoever pressed Y.
                ScreenManager.AddScreen(confirmResetScreen, DoubleVision.controllingPlayer[0]);
            }

            if ((lastAward != curAward) && DoubleVision.SoundON) DoubleVision.Sounds.PlaySound("dv_menuNavigate");

            if (input.MenuCancel) OnCancel();
        }


        /// <summary>
        /// Event handler for when the user confirms resetting the awards.
        /// </summary>
        void resetMessageBoxAccepted(object sender, EventArgs e)
        {
                // Only a flag is raised here; this screen does not clear the awards itself, and it
                // then closes.
                DoubleVision.AwardsInitRequested = true;
                ExitScreen();

        }

        /// <summary>
        /// When the user cancels the awards screen, close it.
        /// </summary>
        protected override void OnCancel()
        {
            ExitScreen();
        }

        void blankEntrySelected(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Event handler for when the Back menu entry is selected.
        /// </summary>
        void backEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
        }


        #endregion
    }
}

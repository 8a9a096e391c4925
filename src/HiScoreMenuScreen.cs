/*
 * Shows a popup leaderboard over a dimmed background, with a name column and a score column drawn
 * from the high score data. A row is drawn red when its score is in one highlight list and its
 * name is in the other; every other row is yellow. When the screen allows it, left or right flips
 * the current game mode between Arcade and PuzzleJunk. Y asks whether to reset the scores. Both of
 * these paths set a flag on DoubleVision and then close the screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DoubleVision {
    /// <summary>
    /// The highscore screen is brought up as a popup and lists the
    /// stored names and scores, highlighting the newly achieved ones.
    /// </summary>
    class HiScoreMenuScreen : MenuScreen {
        /// <summary>
        /// Scores of newly achieved entries. A row is highlighted only when its score is in this
        /// list and its name is also in the name list.
        /// </summary>
        private List<Int32> highlightedScores = new List<Int32>();
        private List<String> highlitedNames = new List<String>();

        ContentManager content;
        Texture2D backgroundTexture;
        MenuEntry modeEntry;
        DoubleVision.HighScoreData data;
        Boolean _canChangeMode;

        /// <summary>
        /// The two highlight lists are stored as references, not copied, and either may be null, in
        /// which case Draw highlights nothing.
        /// </summary>
        public HiScoreMenuScreen(DoubleVision.HighScoreData highScoreData, Boolean canChangeMode, List<Int32> scoresToHighlight, List<String> namesToHighlight)
            : base("") {

            _canChangeMode = canChangeMode;
            highlightedScores = scoresToHighlight;
            highlitedNames = namesToHighlight;

            DoubleVision.SetPresence(GamerPresenceMode.StuckOnAHardBit);

            modeEntry = new MenuEntry("Single player");
            // The single entry acts as a close button: selecting it runs OnCancel.
            modeEntry.Selected += OnCancel;
            MenuEntries.Add(modeEntry);
            // Marked as a popup; Draw matches this by fading what lies beneath rather than
            // covering it with an opaque colour.
            IsPopup = true;
            data = highScoreData;
            MenuEntries[0].Text = "Single player";
        }

        /// <summary>
        /// Load graphics content for the menu screen.
        /// </summary>
        public override void LoadContent() {
            // The content manager is created only on the first load, so a later reload reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("Leaderboard");
        }

        /// <summary>
        /// Unloads graphics content used by the screen.
        /// </summary>
        public override void UnloadContent() {
            content.Unload();
        }

        /// <summary>
        /// Draws the highscore screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Integer division gives two thirds of TransitionAlpha: 255 gives 170.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Background alpha follows the screen transition, so the leaderboard image fades in
            // and out with the screen.
            Color backgroundColor = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, DoubleVision.fullScreen, backgroundColor);


            // Draw each menu entry in turn.
            Color color = Color.Yellow;
            // Names that have already lit a row. Each name can light at most one row, the first
            // from the top whose score is in the list. Example: names {A}, scores {500}, and A has
            // two rows of 500; only the upper row turns red, because the lower row finds A already
            // recorded.
            List<String> alreadyAppearedNames = new List<String>();

            for (int i = 0; i < data.Count; i++) {
                bool isSelected = false;
                if(highlightedScores != null && highlitedNames != null)
                foreach (Int32 score in highlightedScores) {
                    if (score == data.Score[i]) {
                        foreach (String str in highlitedNames) {
                            // With nothing recorded yet, the lookup is skipped and only the name
                            // is compared.
                            if (alreadyAppearedNames.Count == 0) {
                                if (str == data.PlayerName[i]) {
                                    alreadyAppearedNames.Add(data.PlayerName[i]);
                                    isSelected = true;
                                    // This break leaves only the name loop. The score loop keeps
                                    // running, but it cannot record the same name twice.
                                    break;
                                }
                            }
                            else {
                                bool nameAlreadyAdded = false;
                                foreach (String appeared in alreadyAppearedNames) {
                                    if (str == appeared) {
                                        nameAlreadyAdded = true;
                                    }
                                }
                                if (!nameAlreadyAdded && str == data.PlayerName[i]) {
                                    alreadyAppearedNames.Add(data.PlayerName[i]);
                                    isSelected = true;
                                    break;
                                }
                            }

                        }
                    }
                }
                if (isSelected)
                    color = Color.Red;
                else
                    color = Color.Yellow;

                float leftstart = 190;
                float rightstart = 780;
                float top = 200;
                // Row spacing is the measured text height scaled by 0.79, and row i sits at top +
                // i times that spacing. With a measured height of 40, row 2 sits at 200 + 2 * 31.6
                // = 263.2.
                Vector2 namesize = DoubleVision.Font_Highscore.MeasureString(data.PlayerName[i]) * 0.79f;
                Vector2 scoresize = DoubleVision.Font_Highscore.MeasureString(data.Score[i].ToString()) * 0.79f;
                // Each string is drawn first in black, then in the row colour one pixel right and
                // down, which gives it a drop shadow.
                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    data.PlayerName[i],
                    new Vector2(leftstart, (top + (i * namesize.Y))),
                    Color.Black);
                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    data.PlayerName[i],
                    new Vector2(leftstart + 1, (top + (i * namesize.Y) + 1)),
                    color);
                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    data.Score[i].ToString(),
                    new Vector2(rightstart, (top + (i * scoresize.Y))),
                    Color.Black);
                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    data.Score[i].ToString(),
                    new Vector2(rightstart + 1, (top + (i * scoresize.Y) + 1)),
                    color);

                // The title names the current mode. Arrows are added around it only when left and
                // right can change the mode.
                string gameMode = DoubleVision.currentGameMode == DoubleVision.game_mode.PuzzleJunk ? "PuzzleJunk" : "Arcade";
                if (_canChangeMode) {
                    gameMode = string.Format("< {0} >", gameMode);
                }

                Vector2 titleTextSize = DoubleVision.Font_Highscore.MeasureString(gameMode) * 0.79f;
                Vector2 titleTextPosition = new Vector2();
                // Centred horizontally: half the screen width minus half the scaled text width.
                titleTextPosition.X = DoubleVision.fullScreen.Width / 2 - titleTextSize.X / 2;
                // Placed 56 pixels below the top of the safe area.
                titleTextPosition.Y = DoubleVision.safeBounds.Top + 48 + 8;

                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    gameMode,
                    new Vector2(titleTextPosition.X, titleTextPosition.Y),
                    Color.Black);
                spriteBatch.DrawString(
                    DoubleVision.Font_Highscore,
                    gameMode,
                    new Vector2(titleTextPosition.X + 1, titleTextPosition.Y + 1),
                    color);
            }
            spriteBatch.End();
        }

        public override void HandleInput(InputState input) {
            if (_canChangeMode) {
                if (input.MenuLeft) {
                    modeEntryLeftSelected();
                }
                else if (input.MenuRight) {
                    modeEntryRightSelected();
                }
            }
            else {
                // Removing the handler before adding it keeps exactly one OnCancel subscription,
                // no matter how many frames this branch runs.
                modeEntry.Selected -= OnCancel;
                modeEntry.Selected += OnCancel;
            }

            // Y pressed on any of the four gamepads or keyboards opens a confirmation box; nothing
            // is reset until that box is accepted.
            if (input.IsNewButtonPress(Buttons.Y) || input.IsNewKeyPress(Keys.Y)) {
                MessageBoxScreen confirmEraseStorageMessageBox = new MessageBoxScreen("Reset the highscores?");
                confirmEraseStorageMessageBox.Accepted += new EventHandler<EventArgs>(resetMessageBoxAccepted);
                ScreenManager.AddScreen(confirmEraseStorageMessageBox, DoubleVision.controllingPlayer[0]);
            }

            // Base menu handling runs after the mode and reset checks.
            base.HandleInput(input);
        }

        protected override void OnCancel() {
            base.OnCancel();
        }

        void resetMessageBoxAccepted(object sender, EventArgs e) {
            // Only raises the reset flag and closes this screen.
            DoubleVision.ScoreInitRequested = true;
            ExitScreen();
        }

        /// <summary>
        /// Left and right do the same thing here: with only two modes, stepping either way toggles
        /// between them.
        /// </summary>
        void modeEntryRightSelected() {
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade) {
                DoubleVision.currentGameMode = DoubleVision.game_mode.PuzzleJunk;
            }
            else {
                DoubleVision.currentGameMode = DoubleVision.game_mode.Arcade;
            }
            // Scores are flagged for reload only when the controlling player can save; the screen
            // closes in either case.
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0])) {
                DoubleVision.ScoreLoadRequested = true;
            }
            ExitScreen();
        }

        void modeEntryLeftSelected() {
            if (DoubleVision.currentGameMode == DoubleVision.game_mode.Arcade) {
                DoubleVision.currentGameMode = DoubleVision.game_mode.PuzzleJunk;
            }
            else {
                DoubleVision.currentGameMode = DoubleVision.game_mode.Arcade;
            }
            if (DoubleVision.CanPlayerSave(DoubleVision.controllingPlayer[0])) {
                DoubleVision.ScoreLoadRequested = true;
            }
            ExitScreen();
        }
    }

    /// <summary>
    /// Handler signature that receives the sending HighscoreComponent and a Highscore passed as
    /// highestScore.
    /// </summary>
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
}

/*
 * Keeps the current and previous frame's mouse state, plus keyboard and gamepad state for four
 * player slots. Every query is edge-triggered: a key or button counts only on the frame it goes
 * down, and the mouse counts as moving only when it travels more than a threshold in one frame.
 * Update must run once per frame before any query, because every answer compares the Current
 * states with the Last ones. The menu properties mostly read only
 * DoubleVision.controllingPlayer[0], while the overloads without a PlayerIndex scan all four
 * slots.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DoubleVision {
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for gameplay actions rather than raw button/key values.
    /// </summary>
    public class InputState {
        #region Fields

        /// <summary>
        /// One slot per PlayerIndex value, 0 to 3. The loops cast their counter to PlayerIndex to
        /// index these slots.
        /// </summary>
        public const int MaxInputs = 4;
        /// <summary>
        /// Minimum mouse travel in pixels per frame, compared with a strict greater-than.
        /// </summary>
        public const float MouseSensitivity = 10.0f;
        public MouseState CurrentMouseState;
        /// <summary>
        /// The arrays are readonly references; Update overwrites their elements in place.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;
        public MouseState LastMouseState;
        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new input state.
        /// </summary>
        public InputState() {
            CurrentMouseState = new MouseState();
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastMouseState = new MouseState();
            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }

        /// <summary>
        /// Mouse motion counts from the single mouse, but keys and buttons count only from the
        /// controlling player.
        /// </summary>
        public bool MenuUp {
            get {
                return MouseMoveUp(MouseSensitivity) ||
                IsNewKeyPress(Keys.Up, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.DPadUp, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.LeftThumbstickUp, DoubleVision.controllingPlayer[0]);
            }
        }

        public bool MenuDown {
            get {
                return MouseMoveDown(MouseSensitivity) ||
                IsNewKeyPress(Keys.Down, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.DPadDown, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.LeftThumbstickDown, DoubleVision.controllingPlayer[0]);
            }
        }

        public bool MenuRight {
            get {
                return MouseMoveRight(MouseSensitivity) ||
                IsNewKeyPress(Keys.Right, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.DPadRight, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.LeftThumbstickRight, DoubleVision.controllingPlayer[0]);
            }
        }

        public bool MenuLeft {
            get {
                return MouseMoveLeft(MouseSensitivity) ||
                IsNewKeyPress(Keys.Left, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.DPadLeft, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.LeftThumbstickLeft, DoubleVision.controllingPlayer[0]);
            }
        }

        public bool MenuSelect {
            get {
                // While the player is locked, only the controlling player's keys and buttons
                // select. Otherwise any of the four slots can, and the mouse counts either way.
                if (DoubleVision.PlayerLocked) {
                    return IsNewMouseClick() || IsNewKeyPress(Keys.Space, DoubleVision.controllingPlayer[0]) ||
                        IsNewKeyPress(Keys.Enter, DoubleVision.controllingPlayer[0]) || IsNewButtonPress(Buttons.Start, DoubleVision.controllingPlayer[0]) ||
                        IsNewButtonPress(Buttons.A, DoubleVision.controllingPlayer[0]);
                }
                else {
                    return IsNewMouseClick() || IsNewKeyPress(Keys.Space) ||
                        IsNewKeyPress(Keys.Enter) || IsNewButtonPress(Buttons.Start) ||
                        IsNewButtonPress(Buttons.A);
                }
            }
        }

        public bool MenuCancel {
            get {
                // Escape and Back are shared with PauseGame; only B here and Start there tell the
                // two apart.
                return IsNewKeyPress(Keys.Escape, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.Back, DoubleVision.controllingPlayer[0]) ||
                IsNewButtonPress(Buttons.B, DoubleVision.controllingPlayer[0]);
            }
        }

        public bool PauseGame {
            get {
                return IsNewKeyPress(Keys.Escape, DoubleVision.controllingPlayer[0]) ||
                    IsNewButtonPress(Buttons.Back, DoubleVision.controllingPlayer[0]) ||
                    IsNewButtonPress(Buttons.Start, DoubleVision.controllingPlayer[0]);
            }
        }

        public void Update() {
            // Current is copied into Last before polling. Polling first would make Last equal
            // Current, and no new press would ever be seen.
            LastMouseState = CurrentMouseState;
            for (int i = 0; i < MaxInputs; i++) {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
            CurrentMouseState = Mouse.GetState();
        }

        /// <summary>
        /// Checks whether the key was newly pressed by any player.
        /// </summary>
        public bool IsNewKeyPress(Keys key) {
            // True when any of the four slots has the key newly down.
            for (int i = 0; i < MaxInputs; i++)
                if (IsNewKeyPress(key, (PlayerIndex)i)) return true;

            return false;
        }

        public bool MouseMoveUp(float sensitivity) {
            // Both the direction and the distance must hold. If Y goes from 300 to 285, it moved
            // up by 15, which is more than 10, so this returns true; 300 to 295 returns false.
            if (CurrentMouseState.Y < LastMouseState.Y && Math.Abs(CurrentMouseState.Y - LastMouseState.Y) > sensitivity)
                return true;

            return false;
        }

        public bool MouseMoveDown(float sensitivity) {
            if (CurrentMouseState.Y > LastMouseState.Y && Math.Abs(CurrentMouseState.Y - LastMouseState.Y) > sensitivity)
                return true;

            return false;
        }

        public bool MouseMoveRight(float sensitivity) {
            if (CurrentMouseState.X > LastMouseState.X && Math.Abs(CurrentMouseState.X - LastMouseState.X) > sensitivity)
                return true;

            return false;
        }

        public bool MouseMoveLeft(float sensitivity) {
            if (CurrentMouseState.X < LastMouseState.X && Math.Abs(CurrentMouseState.X - LastMouseState.X) > sensitivity)
                return true;

            return false;
        }

        public bool IsNewMouseClick() {
            // Counts only the left button, and only on the frame it changes from released to
            // pressed.
            if (CurrentMouseState.LeftButton == ButtonState.Pressed && LastMouseState.LeftButton == ButtonState.Released)
                return true;

            return false;
        }

        public bool IsNewKeyPress(Keys key, PlayerIndex playerIndex) {
            // A held key returns false after its first frame, because Last then shows it down as
            // well.
            return (CurrentKeyboardStates[(int)playerIndex].IsKeyDown(key) &&
                    LastKeyboardStates[(int)playerIndex].IsKeyUp(key));
        }

        /// <summary>
        /// Checks whether the button was newly pressed by any player.
        /// </summary>
        public bool IsNewButtonPress(Buttons button) {
            for (int i = 0; i < MaxInputs; i++)
                if (IsNewButtonPress(button, (PlayerIndex)i)) return true;

            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex playerIndex) {
            return (CurrentGamePadStates[(int)playerIndex].IsButtonDown(button) &&
                    LastGamePadStates[(int)playerIndex].IsButtonUp(button));
        } 

        /// <summary>
        /// Checks for a "menu select" input action from the specified player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex playerIndex) {
            // Unlike MenuSelect, this checks one given player and ignores the mouse.
            return IsNewKeyPress(Keys.Space, playerIndex) ||
                IsNewKeyPress(Keys.Enter, playerIndex) ||
                IsNewButtonPress(Buttons.A, playerIndex) ||
                IsNewButtonPress(Buttons.Start, playerIndex);
        }




        /// <summary>
        /// Checks for a "menu cancel" input action from the specified player.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex playerIndex) {
            // Accepts the same keys and buttons as MenuCancel, but for the given player instead of
            // the controlling one.
            return IsNewKeyPress(Keys.Escape, playerIndex) ||
                    IsNewButtonPress(Buttons.B, playerIndex) ||
                    IsNewButtonPress(Buttons.Back, playerIndex);
        }



        #endregion
    }
}

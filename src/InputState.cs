/*
 * Reads the keyboard and the four gamepads once a frame for the screens, keeping the last frame's
 * states so that fresh presses can be told from held keys and buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    /// <summary>
    /// Update must run once a frame before any query: each call moves the current states into the
    /// last ones, so a second call in the same frame would make a held key look old and hide a
    /// fresh press.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        /// <summary>
        /// The four keyboard slots all get the same Keyboard.GetState(), so a key press shows up
        /// for every player at once.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        /// <summary>
        /// Set the first time a pad reads as connected and never cleared here, so it stays true
        /// after the pad is unplugged.
        /// </summary>
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Copying before reading is what lets the queries compare this frame with the
                // last; reversing the two steps would make both states equal and no press would
                // ever be new.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // The keyboard is not tied to a player, so every slot reads the same keyboard; in
                // an any-player search a key press is therefore credited to player One.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// A key pressed this frame and not the last, by the controlling player or, when that is
        /// null, by any player; playerIndex tells who pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            // With no controlling player the four players are tried in order and || stops at the
            // first hit, so playerIndex names the lowest-numbered player who pressed; when nobody
            // pressed, it is left as Four from the last try.
            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            // Pads, unlike the keyboard, are read per player, so here the lowest-numbered player
            // whose own pad has a fresh press wins.
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// Enter, Space or A; with useB, B too.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, bool useB, out PlayerIndex playerIndex)
        {
            // Each test overwrites playerIndex, and || stops at the first success, so the index
            // returned belongs to that test; when useB is false the B test is never run.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   (useB && IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Escape, Back or, unless ignoreB, B.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, bool ignoreB, out PlayerIndex playerIndex)
        {
            // Escape is also the pause key in IsPauseGame, so one press can both cancel and pause
            // if a screen checks both.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   (!ignoreB && IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// The thumbstick directions count as buttons, and only the frame the stick crosses into
        /// that direction is new, so holding the stick moves the selection once.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape or Start.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The out index is thrown away; only whether the controlling player (or, when null,
            // any player) pressed matters.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}

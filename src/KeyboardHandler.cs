/*
 * Holds the keyboard state that Input refreshes once a frame.
 */
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    public class KeyboardHandler
    {
        KeyboardState keyboardState;

        public void Update()
        {
            keyboardState = Keyboard.GetState();
        }
    }
}

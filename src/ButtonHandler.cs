/*
 * Detects fresh gamepad button presses for all four players. ButtonHandler keeps two snapshots per
 * pad, the previous and the current frame. Update shifts current into previous and then polls each
 * pad, and WasButtonPressed compares the two to report a released-to-pressed change. Update must
 * be called once per frame before any query, since each call moves the baseline.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace DarkSkies
{
	public class ButtonHandler
	{
		/// <summary>
		/// Both arrays are indexed by (int)PlayerIndex, so valid indices are 0 to 3.
		/// </summary>
		GamePadState[] prevGamePadsState = new GamePadState[4];
		GamePadState[] gamePadsState = new GamePadState[4];

		/// <summary>
		/// Seeds the current readings, which the first Update moves into the previous array.
		/// </summary>
		public ButtonHandler()
		{
			// We will be updating the arrays every time the Update runs, but there are times we need to know the previous state.
			gamePadsState[(int)(PlayerIndex.One)] = GamePad.GetState(PlayerIndex.One);
			gamePadsState[(int)(PlayerIndex.Two)] = GamePad.GetState(PlayerIndex.Two);
			gamePadsState[(int)(PlayerIndex.Three)] = GamePad.GetState(PlayerIndex.Three);
			gamePadsState[(int)(PlayerIndex.Four)] = GamePad.GetState(PlayerIndex.Four);
		}

		/// <summary>
		/// Before the first call, gamePadsState holds the readings taken at construction, so a button
		/// already held then and still held on the first call is not reported as a fresh press.
		/// </summary>
		public void Update()
		{
			// Set aside the prev states
			prevGamePadsState[(int)(PlayerIndex.One)] = gamePadsState[(int)(PlayerIndex.One)];
			// The copy must come before the poll below, or previous and current would hold the
			// same reading and no press would ever be seen.
			prevGamePadsState[(int)(PlayerIndex.Two)] = gamePadsState[(int)(PlayerIndex.Two)];
			prevGamePadsState[(int)(PlayerIndex.Three)] = gamePadsState[(int)(PlayerIndex.Three)];
			prevGamePadsState[(int)(PlayerIndex.Four)] = gamePadsState[(int)(PlayerIndex.Four)];

			// Get the new states
			gamePadsState[(int)(PlayerIndex.One)] = GamePad.GetState(PlayerIndex.One);
			gamePadsState[(int)(PlayerIndex.Two)] = GamePad.GetState(PlayerIndex.Two);
			gamePadsState[(int)(PlayerIndex.Three)] = GamePad.GetState(PlayerIndex.Three);
			gamePadsState[(int)(PlayerIndex.Four)] = GamePad.GetState(PlayerIndex.Four);
		}

		// The buttons list is taken from the Input.ButtonType enum, which is derived from GamePad.
		// Pass it the button you want to test and it reports whether it went from released to pressed since the last update
		public bool WasButtonPressed(int playerIndex, Input.ButtonType button)
		{
			// A playerIndex outside 0 to 3 throws IndexOutOfRangeException when the array is read,
			// before any button is checked.
			switch (button)
			{
				case Input.ButtonType.A:
					// Example: A Released last frame and Pressed now returns true. Pressed in both
					// frames is a hold and returns false, as is Pressed last frame and Released
					// now.
					if (gamePadsState[playerIndex].Buttons.A == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.A == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.B:
					if (gamePadsState[playerIndex].Buttons.B == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.B == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.Back:
					if (gamePadsState[playerIndex].Buttons.Back == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.Back == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.LeftShoulder:
					if (gamePadsState[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.LeftShoulder == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.LeftStick:
					if (gamePadsState[playerIndex].Buttons.LeftStick == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.LeftStick == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.RightShoulder:
					if (gamePadsState[playerIndex].Buttons.RightShoulder == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.RightShoulder == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.RightStick:
					if (gamePadsState[playerIndex].Buttons.RightStick == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.RightStick == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.Start:
					if (gamePadsState[playerIndex].Buttons.Start == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.Start == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.X:
					if (gamePadsState[playerIndex].Buttons.X == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.X == ButtonState.Released)
						return true;
					else
						return false;
				case Input.ButtonType.Y:
					if (gamePadsState[playerIndex].Buttons.Y == ButtonState.Pressed && prevGamePadsState[playerIndex].Buttons.Y == ButtonState.Released)
						return true;
					else
						return false;				
			}
			// Reached only for a value outside the ButtonType enum, such as a cast integer, since
			// every named member returns above.
			throw new ArgumentException();
		}		
	}
}

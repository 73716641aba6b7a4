/*
 * Reads player input once per frame and shares it with other components. The Input component
 * registers itself as the IInput service, then each Update refreshes the keyboard handler, the
 * ButtonHandler press detector and its own array of current states for all four gamepads. Callers
 * read these through the KeyboardState, ButtonHandler and GamePads properties, which hold whatever
 * the last Update fetched.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace DarkSkies
{
    public class Input : GameComponent, IInput
    {
        public Input(Game game) : base(game)
        {
            //  Register the service, so other components can locate it.
	        this.Game.Services.AddService(typeof(IInput), this); 

            // Field initializers run before this body, so the handler is set by the time the
            // constructor returns and KeyboardState is never null afterwards.
            this.keyboard = new KeyboardHandler();    	
        }

		// Look for any buttons that are Xbox360 names, and pass them along
		public enum ButtonType
		{
			A, B, Back, LeftShoulder, LeftStick, RightShoulder, RightStick, Start, X, Y
		}

		public override void Initialize()
		{
			base.Initialize();
		}


		public override void Update(GameTime gameTime)
		{
			keyboard.Update();			
			// This must run exactly once per frame, because each call moves the current snapshot
			// into the previous one; a second call in the same frame would hide fresh presses.
			gamePadHandler.Update();    	
            // Get the state of all of the gamepads.
            gamePads[(int)(PlayerIndex.One)] = GamePad.GetState(PlayerIndex.One);
            gamePads[(int)(PlayerIndex.Two)] = GamePad.GetState(PlayerIndex.Two);
            gamePads[(int)(PlayerIndex.Three)] = GamePad.GetState(PlayerIndex.Three);
            gamePads[(int)(PlayerIndex.Four)] = GamePad.GetState(PlayerIndex.Four);

			base.Update(gameTime);
		}


		public void Quit()
		{
			Game.Exit();
		}
        

        public KeyboardHandler KeyboardState
        {
            get { return keyboard; }
        }

		public ButtonHandler ButtonHandler
		{
			get { return gamePadHandler; }
		}

        public GamePadState[] GamePads
        {
            get
            {
                return gamePads;
            }
        }

        private KeyboardHandler keyboard = null;
		private ButtonHandler gamePadHandler = new ButtonHandler();
        /// <summary>
        /// Indexed by (int)PlayerIndex, 0 to 3; entries stay at default states until the first
        /// Update.
        /// </summary>
        GamePadState[] gamePads = new GamePadState[4];
    }
}

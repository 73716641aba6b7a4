/*
 * Lets a trial player buy the full game or go back. For the first 0.3 seconds input is ignored.
 * After that A plays a sound, exits every screen and either opens the purchase screen or asks the
 * player to sign in, then starts a main menu, while B exits every screen and starts a main menu.
 * Menu entry selection does nothing here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    /// <summary>
    /// This screen lets the player buy the full game or go back to the
    /// main menu.
    /// </summary>
    class BuyScreen : MenuScreen
    {
        /// <summary>
        /// Seconds since the screen opened; it stops growing once it reaches 1, which is enough for
        /// the 0.3 s check.
        /// </summary>
        float elapsed = 0;

        public BuyScreen()
            : base("")
        {
            DarkSkiesGame.mySpace.isMenus = true;            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (elapsed < 1)
            {
                // Milliseconds is the whole-millisecond part, so a 16 ms frame adds 0.016.
                elapsed += (float)gameTime.ElapsedGameTime.Milliseconds / 1000;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Don't allow button presses if we've just opened the menu
            if (elapsed < 0.3f)
            {
                // Example: at 16 ms per frame, 19 frames (0.304 s) must pass before buttons are
                // read.
                return;
            }

            // This reads the raw state of the stored player's pad, not a fresh press, so a button
            // still held when the delay ends counts.
            GamePadState gamePadState = GamePad.GetState(DarkSkiesGame.PlayerIndex);

            // A starts the purchase, B goes back to the main menu
            if ((gamePadState.Buttons.A == ButtonState.Pressed))
            {
                DarkSkiesGame.PlayWoosh();

                foreach (GameScreen gscreen in ScreenManager.GetScreens())
                {
                    gscreen.ExitScreen();
                }

                // Either way the main menu is added below, after the purchase or sign-in prompt
                // has been requested.
                if (DarkSkiesGame.CanPlayerBuyGame())
                {
                    DarkSkiesGame.ShowBuyScreen();
                }
                else
                {
                    DarkSkiesGame.SignInToXbox();
                }                

                ScreenManager.AddScreen(new MainMenuScreen(), DarkSkiesGame.PlayerIndex);
            }
            else if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                DarkSkiesGame.PlayWoosh();

                foreach (GameScreen gscreen in ScreenManager.GetScreens())
                {
                    gscreen.ExitScreen();
                }

                ScreenManager.AddScreen(new MainMenuScreen(), DarkSkiesGame.PlayerIndex);
            }

            // The base handler still runs after A or B has been handled.
            base.HandleInput(input);
        }

        /// <summary>
        /// Left empty so selecting an entry does nothing; A and B are handled in HandleInput
        /// instead.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {


        }
    }
}

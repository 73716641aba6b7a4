/*
 * Shows the credits as a menu screen with no title. Any selection plays a sound, records the
 * selecting pad as the active player, exits every screen and starts a fresh main menu.
 */
using Microsoft.Xna.Framework;

namespace DarkSkies
{
    /// <summary>
    /// This screen shows the credits. Selecting an entry returns to the
    /// main menu.
    /// </summary>
    class CreditsScreen : MenuScreen
    {

        public CreditsScreen()
            : base("")
        {
            DarkSkiesGame.mySpace.isMenus = true;
            useB = true;
        }

        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            DarkSkiesGame.PlayWoosh();
            // Stored on the game so later screens, such as BuyScreen, poll this pad.
            DarkSkiesGame.PlayerIndex = playerIndex;

            foreach (GameScreen gscreen in ScreenManager.GetScreens())
            {
                gscreen.ExitScreen();
            }

            ScreenManager.AddScreen(new MainMenuScreen(), playerIndex);
        }
    }
}

/*
 * Sits over the Help backdrop once a location is chosen. Selecting stores the player, exits every
 * screen and starts the gameplay in the mode already on mySpace; cancelling takes the backdrop
 * and this screen away, back to the location menu.
 */
using Microsoft.Xna.Framework;

namespace DarkSkies
{
    class HelpScreen : MenuScreen
    {
        public HelpScreen()
            : base("")
        {
        }

        protected override void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            DarkSkiesGame.PlayWoosh();
            DarkSkiesGame.PlayerIndex = playerIndex;

            foreach (GameScreen gscreen in ScreenManager.GetScreens())
            {
                gscreen.ExitScreen();
            }

            ScreenManager.AddScreen(new GameplayScreen(), playerIndex);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            DarkSkiesGame.PlayWoosh();

            foreach (GameScreen gscreen in ScreenManager.GetScreens())
            {
                if (gscreen is Help)
                {
                    gscreen.ExitScreen();
                }
            }

            ExitScreen();
        }
    }
}

/*
 * The pause menu over the gameplay: Resume leaves it, Quit exits every screen and starts the main
 * menu. DarkSkiesGame.IsGamePaused is true while it is open.
 */
using Microsoft.Xna.Framework;

namespace DarkSkies
{
    class PauseMenuScreen : MenuScreen
    {
        public PauseMenuScreen()
            : base("Paused")
        {
            // As a popup it does not mark the gameplay beneath as covered, so the sky and gameplay
            // keep drawing under the fade.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            // Resume goes through OnCancel, so choosing it does the same as pressing cancel: the
            // menu exits.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        public override void LoadContent()
        {
            // Set on load and cleared in UnloadContent, which RemoveScreen calls; Camera checks
            // the flag to stop turning the view.
            DarkSkiesGame.IsGamePaused = true;
            base.LoadContent();
        }

        public override void UnloadContent()
        {
            DarkSkiesGame.IsGamePaused = false;
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            DarkSkiesGame.PlayWoosh();

            // GetScreens returns a copy taken before the new main menu is added, so this screen
            // exits along with the rest and the main menu does not.
            foreach (GameScreen gscreen in ScreenManager.GetScreens())
            {
                gscreen.ExitScreen();
            }

            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            // Fully on, TransitionAlpha 255 gives 255*2/3 = 170, so the scene stays partly visible
            // through the black.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }
    }
}

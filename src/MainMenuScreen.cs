/*
 * Builds the start menu's entries, sends each choice to a new screen or to quitting, and draws the
 * buttons itself from the shared button texture. The constructor adds entries in a fixed order:
 * Hunt, Explore, Screen Saver, Credits, then Buy (trial only), then Exit. Draw relies on that
 * order, because it maps SelectedEntry indices to button rows and sprite regions. LoadContent must
 * run before Draw, since it sets the factors that scale a 1920x1080 layout to the real viewport.
 * Update removes Buy once trial mode ends and plays a sound whenever the highlight moves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        public MainMenuScreen()
            : base("Main Menu")
        {
            ignoreB = true;
            // Zero transition times make the menu appear and leave at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            // Create our menu entries.
            var starGazeMenuEntry = new MenuEntry("Hunt");
            var buyMenuEntry = new MenuEntry("Buy");
            var practiceMenuEntry = new MenuEntry("Explore");
            var screenSaverMenuEntry = new MenuEntry("Screen Saver");
            var creditsMenuEntry = new MenuEntry("Credits");
            var exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.

            starGazeMenuEntry.Selected += PlayMenuEntrySelected;
            practiceMenuEntry.Selected += PracticeMenuEntrySelected;
            screenSaverMenuEntry.Selected += ScreenSaverMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Buy gets a handler only in trial mode; in the full game the Buy entry is created but
            // never wired or added.
            if (DarkSkiesGame.IsTrialMode)
            {
                buyMenuEntry.Selected += BuyMenuEntrySelected;
            }
            // Exit shares the cancel path, so choosing it and pressing cancel both quit the game.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.

            MenuEntries.Add(starGazeMenuEntry);
            MenuEntries.Add(practiceMenuEntry);
            MenuEntries.Add(screenSaverMenuEntry);
            MenuEntries.Add(creditsMenuEntry);

            // Buy sits between Credits and Exit, so Exit is index 5 in trial and index 4
            // otherwise, and Draw and Update depend on this. lastTimeTrial records that Buy was
            // added, so Update can take it out after a purchase.
            if (DarkSkiesGame.IsTrialMode)
            {
                MenuEntries.Add(buyMenuEntry);
                lastTimeTrial = true;
            }
            MenuEntries.Add(exitMenuEntry);
        }

        private SpriteFont gameFont; // prompt text
        /// <summary>
        /// Highlight seen on the previous Update; a difference means the selection moved and the
        /// select sound plays.
        /// </summary>
        private int lastSelection = 0;
        /// <summary>
        /// True while a Buy entry is in the list and still has to be removed once trial mode ends.
        /// </summary>
        private bool lastTimeTrial = false;
        /// <summary>
        /// Viewport size divided by the 1920x1080 design size; Draw multiplies every layout
        /// coordinate by these, and they stay 0 until LoadContent runs.
        /// </summary>
        float scaleHeight;
        float scaleWidth;

        public override void LoadContent()
        {
            gameFont = DarkSkiesGame.ContentMgr.Load<SpriteFont>("fonts/gamefont");
            // Example: a 1280x720 viewport gives 0.667 for both, so the design point (640, 355)
            // lands at (426, 236) after the int casts.
            scaleHeight = DarkSkiesGame.Device.Viewport.Height / 1080f;
            scaleWidth = DarkSkiesGame.Device.Viewport.Width / 1920f;
            base.LoadContent();
        }

        /// <summary>
        /// Event handler for when the Hunt menu entry is selected.
        /// </summary>
        private void PlayMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Hunt and Explore differ only in the mode stored on the shared space here; both lead
            // to the location menu.
            DarkSkiesGame.mySpace.Mode = SpaceMode.Play;
            // for proper transition
            foreach (GameScreen s in ScreenManager.GetScreens())
            {
                s.ExitScreen();
            }
            ScreenManager.AddScreen(new LocationMenuScreen(), e.PlayerIndex);

            DarkSkiesGame.PlayWoosh();
        }

        /// <summary>
        /// Event handler for when the Practice menu entry is selected.
        /// </summary>
        private void PracticeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            DarkSkiesGame.mySpace.Mode = SpaceMode.Practice;
            // for proper transition
            foreach (GameScreen s in ScreenManager.GetScreens())
            {
                s.ExitScreen();
            }
            ScreenManager.AddScreen(new LocationMenuScreen(), e.PlayerIndex);

            DarkSkiesGame.PlayWoosh();
        }

        /// <summary>
        /// Event handler for when the Screen Saver menu entry is selected.
        /// </summary>
        private void ScreenSaverMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode this choice does nothing; while this entry is highlighted, Draw shows
            // a notice instead.
            if (DarkSkiesGame.IsTrialMode)
            {
                return;
            }
            DarkSkiesGame.mySpace.Mode = SpaceMode.ScreenSaver;
            // for proper transition
            foreach (GameScreen s in ScreenManager.GetScreens())
            {
                s.ExitScreen();
            }
            // Unlike Hunt and Explore, this skips the location menu and starts gameplay directly,
            // using the game's stored player index rather than the one from the event.
            ScreenManager.AddScreen(new GameplayScreen(), DarkSkiesGame.PlayerIndex);

            DarkSkiesGame.PlayWoosh();
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        private void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // The two screens are added in this order on top of the menu without exiting it, so
            // the menu stays in the screen list beneath them.
            ScreenManager.AddScreen(new Credits(), e.PlayerIndex);
            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);

            DarkSkiesGame.PlayWoosh();
        }

        private void BuyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Reachable only in trial mode, since the handler is attached only then; it follows
            // the same two-screen pattern as Credits.
            ScreenManager.AddScreen(new Buy(), e.PlayerIndex);
            ScreenManager.AddScreen(new BuyScreen(), e.PlayerIndex);

            DarkSkiesGame.PlayWoosh();
        }

        /// <summary>
        /// Overrides the base OnCancel to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Reached both from the cancel input and from the Exit entry, which is wired to this
            // method.
            DarkSkiesGame.PlayWoosh();

            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Exits the game when the quit confirmation is accepted.
        /// </summary>
        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Quits without the woosh sound that OnCancel plays.
            ScreenManager.Game.Exit();
        }

        public override void Draw(GameTime gameTime)
        {
            // All destination positions below are design coordinates at 1920x1080 multiplied by
            // the scale factors; source rectangles are pixel regions of the shared button texture
            // and are not scaled.
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(310 * scaleWidth), (int)(100 * scaleHeight), (int)(1290 * scaleWidth), (int)(180 * scaleHeight)), new Rectangle(570, 760, 1290, 180), Color.White);
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(530 * scaleWidth), (int)(920 * scaleHeight), (int)(850 * scaleWidth), (int)(45 * scaleHeight)), new Rectangle(530, 1020, 850, 45), new Color(0, 164, 143));
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(815 * scaleWidth), (int)(950 * scaleHeight), (int)(275 * scaleWidth), (int)(50 * scaleHeight)), new Rectangle(1450, 1000, 275, 50), new Color(0, 164, 143));
            
            // Each button starts teal and turns gold when its index equals SelectedEntry; myColor
            // is reset before every button.
            Color myColor = new Color(0,164, 143);
            if (SelectedEntry == 0)
            {
                myColor = Color.Gold;
            }
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)(355 * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[0].X, (int)DarkSkiesGame.ButtonLocations[0].Y, 650, 62), myColor);

            myColor = new Color(0, 164, 143);
            if (SelectedEntry == 1)
            {
                myColor = Color.Gold;
            }
            // Buttons after the first are spaced wiggleRoom apart, starting at offSet: rows at
            // 455, 540, 625, 710 and, in trial, 795, while the first button sits at 355.
            int offSet = 455;
            int wiggleRoom = 85;
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)(offSet * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[1].X, (int)DarkSkiesGame.ButtonLocations[1].Y, 650, 62), myColor);

            myColor = new Color(0, 164, 143);
            if (SelectedEntry == 2)
            {
                myColor = Color.Gold;
            }

            // The notice appears only while Screen Saver (index 2) is highlighted in trial mode,
            // which matches that handler's early return.
            if (DarkSkiesGame.IsTrialMode && myColor == Color.Gold)
            {
                ScreenManager.SpriteBatch.DrawString(gameFont, "Not available in demo.", new Vector2(710 * scaleWidth, 865 * scaleHeight), Color.Gold, 0.0f,
                   Vector2.Zero, scaleWidth, SpriteEffects.None, 1.0f);
            }
            
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)((offSet + wiggleRoom) * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[2].X, (int)DarkSkiesGame.ButtonLocations[2].Y, 650, 62), myColor);

            myColor = new Color(0, 164, 143);
            if (SelectedEntry == 3)
            {
                myColor = Color.Gold;
            }
            ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)((offSet + wiggleRoom * 2) * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[3].X, (int)DarkSkiesGame.ButtonLocations[3].Y, 650, 62), myColor);

            myColor = new Color(0, 164, 143);
            if (SelectedEntry == 4)
            {
                myColor = Color.Gold;
            }
            // In trial mode index 4 is Buy and index 5 is Exit, so both are drawn. Otherwise index
            // 4 is Exit, drawn in the fourth row with the same region at ButtonLocations[5] that
            // the trial layout uses for Exit.
            if (DarkSkiesGame.IsTrialMode)
            {
                ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)((offSet + wiggleRoom * 3) * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[4].X, (int)DarkSkiesGame.ButtonLocations[4].Y, 650, 62), myColor);

                myColor = new Color(0, 164, 143);
                if (SelectedEntry == 5)
                {
                    myColor = Color.Gold;
                }
                ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)((offSet + wiggleRoom * 4) * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[5].X, (int)DarkSkiesGame.ButtonLocations[5].Y, 650, 62), myColor);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(DarkSkiesGame.TextureButtons, new Rectangle((int)(640 * scaleWidth), (int)((offSet + wiggleRoom * 3) * scaleHeight), (int)(650 * scaleWidth), (int)(60 * scaleHeight)), new Rectangle((int)DarkSkiesGame.ButtonLocations[5].X, (int)DarkSkiesGame.ButtonLocations[5].Y, 650, 62), myColor);
            }

            ScreenManager.SpriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs once after trial mode ends: the Buy entry is found by its text and removed,
            // which moves Exit up to index 4 to match Draw's full-version layout. Clearing
            // lastTimeTrial first keeps the search from repeating.
            if (!DarkSkiesGame.IsTrialMode && lastTimeTrial)
            {
                lastTimeTrial = false;
                MenuEntry theEntry = null;
                foreach (MenuEntry me in MenuEntries)
                {
                    if (me.Text == "Buy")
                    {
                        theEntry = me;
                    }
                }
                if (theEntry != null)
                {
                    MenuEntries.Remove(theEntry);
                }
            }
            // Plays the select sound once each time the highlighted index changes.
            if (lastSelection != SelectedEntry)
            {
                lastSelection = SelectedEntry;
                DarkSkiesGame.PlayMenuSelect();
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}

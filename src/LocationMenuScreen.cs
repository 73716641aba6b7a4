/*
 * Offers a choice of North or South location, plus Back. Choosing a location plays a sound, stores
 * the choice on the shared mySpace object and pushes the Help backdrop with a HelpScreen on top.
 * In trial mode South does nothing and Draw shows a notice while it is highlighted. Back exits
 * every screen and starts a fresh main menu. Draw lays out art from the shared buttons texture on
 * a 1920x1080 grid scaled to the viewport, which needs LoadContent to have set the scale factors
 * first. Update plays a select sound whenever the highlighted entry changes.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace DarkSkies
{
    /// <summary>
    /// The location menu screen.
    /// </summary>
    class LocationMenuScreen : MenuScreen
    {
        SpriteFont gameFont;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public LocationMenuScreen()
            : base("Location Menu")
        {
            // Zero transition times make the screen appear and leave at once.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            // Create our menu entries.
            MenuEntry locationNorthMenuEntry = new MenuEntry("North");
            MenuEntry locationSouthMenuEntry = new MenuEntry("South");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            // Hook up menu event handlers.
            locationNorthMenuEntry.Selected += NorthMenuEntrySelected;
            locationSouthMenuEntry.Selected += SouthMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;          

            // Add entries to the menu.
            MenuEntries.Add(locationNorthMenuEntry);
            // Together with North above, the order of these adds sets the SelectedEntry indices
            // that Draw tests: North 0, South 1, Back 2.
            MenuEntries.Add(locationSouthMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            gameFont = DarkSkiesGame.ContentMgr.Load<SpriteFont>("fonts/gamefont");

            // Calculate the scale factors, based on the DarkSkies Base resolution of 1920x1080
            scaleHeight = DarkSkiesGame.Device.Viewport.Height / 1080f;
            // Example: a 1280x720 viewport gives both factors 0.667, so a base x of 310 draws at
            // (int)206.67 = 206.
            scaleWidth = DarkSkiesGame.Device.Viewport.Width / 1920f;

            base.LoadContent();
        }        

        /// <summary>
        /// Event handler for when the North menu entry is selected.
        /// </summary>
        void NorthMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            DarkSkiesGame.PlayWoosh();

            DarkSkiesGame.mySpace.Location = SpaceLocation.North;
            // Help is added first so the controller backdrop lies beneath the HelpScreen added
            // next.
            ScreenManager.AddScreen(new Help(), e.PlayerIndex);     
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);     
        }

		/// <summary>
		/// Event handler for when the South menu entry is selected.
		/// </summary>
		void SouthMenuEntrySelected(object sender, PlayerIndexEventArgs e)
		{
            DarkSkiesGame.PlayWoosh();

            // In trial mode the woosh still plays but the location and screens are left unchanged.
            if (DarkSkiesGame.IsTrialMode)
            {
                return;
            }

			DarkSkiesGame.mySpace.Location = SpaceLocation.South;     
            ScreenManager.AddScreen(new Help(), e.PlayerIndex);     
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);     			
		}

        /// <summary>
        /// When the user cancels the location menu, go back to the main menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Every screen the manager holds, this one included, is told to exit before the new
            // MainMenuScreen is added.
            foreach (GameScreen gscreen in ScreenManager.GetScreens())
            {
                gscreen.ExitScreen();
            }

            ScreenManager.AddScreen(new MainMenuScreen(), playerIndex);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw the buttons
            ScreenManager.SpriteBatch.Begin();

            // Source rectangles are fixed pixel regions of the shared texture; destinations are
            // base-layout positions multiplied by the scale factors.
            ScreenManager.SpriteBatch.Draw(
                    DarkSkiesGame.TextureButtons,
                    new Rectangle((int)(310 * scaleWidth), (int)(100 * scaleHeight), (int)(1290 * scaleWidth), (int)(180 * scaleHeight)),
                    new Rectangle(570, 760, 1290, 180),
                    Color.White);           

            ScreenManager.SpriteBatch.Draw(
                DarkSkiesGame.TextureButtons,
                new Rectangle((int)(530 * scaleWidth), (int)(920 * scaleHeight), (int)(850 * scaleWidth), (int)(45 * scaleHeight)),
                new Rectangle(530, 1020, 850, 45),
                new Color(0, 164, 143));

			ScreenManager.SpriteBatch.Draw(
					DarkSkiesGame.TextureButtons,
					new Rectangle((int)(815 * scaleWidth), (int)(950 * scaleHeight), (int)(275 * scaleWidth), (int)(50 * scaleHeight)),
					new Rectangle(1450, 1000, 275, 50),
					new Color(0, 164, 143));

			// Entries draw in teal unless highlighted, when they turn gold.
			Color theColor = new Color(0, 164, 143);

			if (SelectedEntry == 0)
			{
				theColor = Color.Gold;
			}

            // The source is 62 pixels tall and the destination 60 base units, so the art is
            // squeezed by 60/62 vertically on top of scaleHeight.
            ScreenManager.SpriteBatch.Draw(
                DarkSkiesGame.TextureButtons,
				new Rectangle((int)(465 * scaleWidth), (int)(455 * scaleHeight), (int)(1000 * scaleWidth), (int)(60 * scaleHeight)),
                new Rectangle((int)(DarkSkiesGame.ButtonLocations[7].X), (int)DarkSkiesGame.ButtonLocations[7].Y, 1000, 62),
                theColor);

			// The colour must be reset for each entry, or a gold highlight would carry over to the
			// entries drawn after it.
			theColor = new Color(0, 164, 143);

			if (SelectedEntry == 1)
			{
				theColor = Color.Gold;
			}

			// Here the colour is gold only when SelectedEntry is 1, so the notice appears only
			// while South is highlighted in trial mode. The text is scaled uniformly by
			// scaleWidth.
			if (DarkSkiesGame.IsTrialMode && theColor == Color.Gold)
			{
				ScreenManager.SpriteBatch.DrawString(gameFont, "Not available in demo.", new Vector2(710 * scaleWidth, 865 * scaleHeight), Color.Gold, 0, Vector2.Zero, scaleWidth, SpriteEffects.None, 1.0f);				
			}

			ScreenManager.SpriteBatch.Draw(
				DarkSkiesGame.TextureButtons,
				new Rectangle((int)(465 * scaleWidth), (int)(555 * scaleHeight), (int)(1000 * scaleWidth), (int)(60 * scaleHeight)),
				new Rectangle((int)(DarkSkiesGame.ButtonLocations[8].X), (int)DarkSkiesGame.ButtonLocations[8].Y, 1000, 62),
				theColor);

			theColor = new Color(0, 164, 143);

			if (SelectedEntry == 2)
			{
				theColor = Color.Gold;
			}

			ScreenManager.SpriteBatch.Draw(
				DarkSkiesGame.TextureButtons,
				new Rectangle((int)(465 * scaleWidth), (int)(655 * scaleHeight), (int)(1000 * scaleWidth), (int)(60 * scaleHeight)),
				new Rectangle((int)(DarkSkiesGame.ButtonLocations[9].X), (int)DarkSkiesGame.ButtonLocations[9].Y, 1000, 62),
				theColor);			

			ScreenManager.SpriteBatch.End();
        }

		/// <summary>
		/// Starts at 0, so the sound plays only once SelectedEntry first differs from 0.
		/// </summary>
		int lastSelection;
		float scaleHeight;
		float scaleWidth;

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Comparing with the last seen value plays the sound once per change rather than every
			// frame.
			if (lastSelection != SelectedEntry)
			{
				lastSelection = SelectedEntry;
				DarkSkiesGame.PlayMenuSelect();
			}

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);     
        }
    }
}

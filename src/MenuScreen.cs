/*
 * Base class of the menus: a title and a list of entries. Up and Down (keys, D-pad, left stick)
 * move the selection, Enter, Space or A select, and Escape, Back or B cancel. Subclasses set
 * ignoreB so that B does not cancel, or useB so that B selects as A does.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DarkSkies
{
    public abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// List order is both the selection index and the top-to-bottom drawing order.
        /// </summary>
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Kept in range by the wrap-around in HandleInput.
        /// </summary>
        int selectedEntry = 0;
        string menuTitle;
        SpriteFont font;

        /// <summary>
        /// Passed to IsMenuCancel; when set, B no longer cancels.
        /// </summary>
        protected bool ignoreB;
        /// <summary>
        /// Passed to IsMenuSelect; select is tested before cancel, so with useB set a B press
        /// selects and never reaches cancel.
        /// </summary>
        protected bool useB;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        protected int SelectedEntry
        {
            get { return selectedEntry; }
        }

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // At 60 frames a second each frame moves TransitionPosition by about 16.7/500 = 0.033,
            // so the fade takes about 30 frames.
            TransitionOnTime = System.TimeSpan.FromSeconds(0.5);
            TransitionOffTime = System.TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            font = DarkSkiesGame.ContentMgr.Load<SpriteFont>("fonts/gamefont");
        }

        public override void HandleInput(InputState input)
        {
            // An empty menu, such as HelpScreen's, skips moving the selection but still gets
            // select and cancel.
            if (menuEntries.Count > 0)
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // With three entries, Up from 0 goes to 2 and Down from 2 goes back to 0.
                    selectedEntry--;
                    if (selectedEntry < 0)
                        selectedEntry = menuEntries.Count - 1;
                }

                if (input.IsMenuDown(ControllingPlayer))
                {
                    selectedEntry++;
                    if (selectedEntry >= menuEntries.Count)
                        selectedEntry = 0;
                }
            }

            PlayerIndex playerIndex;

            // Only one of select and cancel can act in a frame, and select wins.
            if (input.IsMenuSelect(ControllingPlayer, useB, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, ignoreB, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event cancel the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // All four channels scale with the transition, so at alpha 128 the text is half-bright
            // grey and half transparent.
            Color white = new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha, TransitionAlpha);

            spriteBatch.Begin();

            Vector2 titleSize = font.MeasureString(menuTitle);
            spriteBatch.DrawString(font, menuTitle, new Vector2((viewport.Width - titleSize.X) / 2, viewport.Height / 4), white);

            // Centres the block of entries: at height 720, LineSpacing 30 and two entries, the
            // first line starts at 360 - 30*2/2 = 330.
            Vector2 position = new Vector2(0, viewport.Height / 2 - font.LineSpacing * menuEntries.Count / 2);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                Color color = i == selectedEntry ? new Color(Color.Gold, TransitionAlpha) : white;
                position.X = (viewport.Width - font.MeasureString(menuEntries[i].Text).X) / 2;
                spriteBatch.DrawString(font, menuEntries[i].Text, position, color);
                position.Y += font.LineSpacing;
            }

            spriteBatch.End();
        }
    }
}

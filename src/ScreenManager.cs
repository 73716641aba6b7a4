/*
 * Holds the stack of screens, updates them each frame with their covered and focus flags, gives
 * the input to the top active screen alone and draws every screen that is not hidden.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DarkSkies
{
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Bottom to top: the last entry is the top screen.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        InputState input = new InputState();
        Texture2D blankTexture;
        /// <summary>
        /// Screens added before this component loads get their LoadContent from LoadContent here;
        /// once the flag is set, AddScreen loads them at once.
        /// </summary>
        bool isInitialized;

        public SpriteBatch SpriteBatch { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            // base.Initialize runs LoadContent, which loads the screens already added, so the flag
            // is set only afterwards to avoid loading them twice.
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            // A 1x1 white texel that FadeBackBufferToBlack stretches over the viewport and tints.
            blankTexture.SetData(new[] { Color.White });

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // Screens may add or remove screens while they update, so work from a copy.
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Screens are taken from the top down, so the two flags describe what lies above
                // the current screen.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Hidden or transitioning-off screens neither take input nor cover those below.
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // The first active screen from the top takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    // A popup still takes focus, so the screen under it keeps drawing and updating
                    // as Active but gets no input.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Drawing bottom to top puts the top screen last, over the others.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Cleared so that a screen added again does not start out exiting.
            screen.IsExiting = false;

            if (isInitialized)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Removing it from the copy too stops a screen removed mid-frame from being updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            // Returns a copy so callers can exit screens while looping, even though ExitScreen may
            // remove them from the list.
            return screens.ToArray();
        }

        /// <summary>
        /// Draws black over the whole screen with the given alpha (0 to 255).
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            // At alpha 170 the screen is darkened to about a third of its brightness.
            SpriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color((byte)0, (byte)0, (byte)0, (byte)alpha));
            SpriteBatch.End();
        }
    }
}

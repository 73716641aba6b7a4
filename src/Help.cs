/*
 * Draws the controller picture over the whole viewport as a backdrop. The texture comes from a
 * ContentManager owned by this screen and is released in UnloadContent. Update always reports the
 * screen as uncovered, so it keeps transitioning normally while the HelpScreen sits on top of it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    /// <summary>
    /// This screen draws the controller picture as a full screen backdrop
    /// behind the help screen.
    /// </summary>
    class Help : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;
        string textureName = "textures/controller";

        public Help()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        /// <summary>
        /// For the other full screen backdrops, Credits and Buy.
        /// </summary>
        protected Help(string textureName)
            : this()
        {
            this.textureName = textureName;
        }

        public override void LoadContent()
        {
            // The manager is created only once, so reloading reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>(textureName);
        }

        public override void UnloadContent()
        {
            // Unloading frees everything this screen's own manager loaded, including the texture.
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            // Draw the background
 
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // The same fade in all three channels darkens the picture toward black as
            // TransitionAlpha falls; at 255 it draws unchanged.
            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));
            spriteBatch.End();
        }  
    }
}

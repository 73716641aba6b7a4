/*
 * The viewer's direction as yaw and pitch in radians. In gameplay, unless paused or in the screen
 * saver, the left thumbstick of the player's pad turns it: X to yaw, Y times InvertY to pitch,
 * with the pitch held between straight down and straight up.
 */
using Microsoft.Xna.Framework;

namespace DarkSkies
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Radians a second at full stick.
        /// </summary>
        const float turnSpeed = 1.0f;

        public float cameraYaw;
        public float cameraPitch;

        IInput input;

        public Camera(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            input = (IInput)Game.Services.GetService(typeof(IInput));
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (!DarkSkiesGame.mySpace.isMenus && DarkSkiesGame.mySpace.Mode != SpaceMode.ScreenSaver && !DarkSkiesGame.IsGamePaused)
            {
                float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
                Vector2 stick = input.GamePads[(int)DarkSkiesGame.PlayerIndex].ThumbSticks.Left;

                cameraYaw -= stick.X * turnSpeed * seconds;
                cameraPitch += stick.Y * DarkSkiesGame.InvertY * turnSpeed * seconds;
                cameraPitch = MathHelper.Clamp(cameraPitch, -MathHelper.PiOver2, MathHelper.PiOver2);
            }

            base.Update(gameTime);
        }
    }
}

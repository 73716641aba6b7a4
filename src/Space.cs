/*
 * The night sky: its state as the screens set it, the search for the constellation around a
 * point, and the drawing of the stars, constellation figures, names, help marker and moon as seen
 * from the camera. A point at (RA, Dec) lies in the direction (-cos Dec sin L, sin Dec,
 * -cos Dec cos L), L = radians(RA + 180) + CurentRA, and the camera turns by
 * CreateFromYawPitchRoll(yaw, pitch, 0) * CreateRotationX(-latitude), as GameplayScreen assumes
 * when it works out where the player looks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DarkSkies
{
    public class Space
    {
        /// <summary>
        /// Radians a second that the sky turns in gameplay, and behind the menus or in the
        /// screen saver.
        /// </summary>
        const float slowTurn = MathHelper.TwoPi / 600f;
        const float fastTurn = MathHelper.TwoPi / 120f;

        public bool isMenus = true;
        public bool renderConstellationLabels;
        public bool DisplaySingleConstellation = true;
        public string CurrentConstellation = "";
        /// <summary>
        /// Abbreviation of the constellation the help marker points at, "" for none.
        /// </summary>
        public string ConstellationHelp = "";
        public float helpRA;
        public float helpDec;
        public SpaceMode Mode;
        /// <summary>
        /// Degrees; the zenith lies at declination 90 - latitude.
        /// </summary>
        public float latitude = 50f;
        /// <summary>
        /// Radians the sky has turned.
        /// </summary>
        public float CurentRA;

        SpaceLocation location;

        /// <summary>
        /// Star positions (RA, Dec in degrees) and magnitudes.
        /// </summary>
        List<Vector3> stars = new List<Vector3>();
        /// <summary>
        /// Each constellation's figure as pairs of indices into the stars.
        /// </summary>
        Dictionary<string, int[]> figures = new Dictionary<string, int[]>();

        BasicEffect effect;
        Texture2D dot;
        Texture2D moonTexture;
        SpriteFont font;
        SpriteBatch spriteBatch;

        public SpaceLocation Location
        {
            get { return location; }
            set
            {
                location = value;
                latitude = value == SpaceLocation.North ? 50f : 125f;
            }
        }

        public void LoadContent()
        {
            string data = Path.Combine(AppContext.BaseDirectory, "Content", "data");
            foreach (string line in File.ReadAllLines(Path.Combine(data, "stars.txt")))
            {
                string[] f = line.Split(' ');
                stars.Add(new Vector3(float.Parse(f[0], CultureInfo.InvariantCulture), float.Parse(f[1], CultureInfo.InvariantCulture), float.Parse(f[2], CultureInfo.InvariantCulture)));
            }
            foreach (string line in File.ReadAllLines(Path.Combine(data, "figures.txt")))
            {
                string[] f = line.Split(' ');
                figures[f[0]] = Array.ConvertAll(f[1..], int.Parse);
            }

            GraphicsDevice device = DarkSkiesGame.Device;
            effect = new BasicEffect(device);
            effect.VertexColorEnabled = true;
            dot = new Texture2D(device, 1, 1);
            dot.SetData(new[] { Color.White });
            moonTexture = DarkSkiesGame.ContentMgr.Load<Texture2D>("textures/moon");
            font = DarkSkiesGame.ContentMgr.Load<SpriteFont>("fonts/gamefont");
            spriteBatch = new SpriteBatch(device);
        }

        public void Update(GameTime gameTime)
        {
            float turn = isMenus || Mode == SpaceMode.ScreenSaver ? fastTurn : slowTurn;
            // The sky turns westward, so the right ascension on the meridian grows.
            CurentRA -= turn * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (CurentRA < 0f)
            {
                CurentRA += MathHelper.TwoPi;
            }

            if (Mode == SpaceMode.Practice && !isMenus)
            {
                CurrentConstellation = FindConstellation(DarkSkiesGame.currentRA, DarkSkiesGame.currentDec, "");
            }
        }

        /// <summary>
        /// The abbreviation of a constellation whose bounds hold the point (degrees): abbrev
        /// itself when its bounds hold it, else the first that does, "" when none does.
        /// </summary>
        public string FindConstellation(float ra, float dec, string abbrev)
        {
            string found = "";
            foreach (ConstellationInfo info in DarkSkiesGame.Constellations)
            {
                bool inRA = info.RALow <= info.RAHigh ? ra >= info.RALow && ra <= info.RAHigh : ra >= info.RALow || ra <= info.RAHigh;
                if (inRA && dec >= info.DecLow && dec <= info.DecHigh)
                {
                    if (info.Abbrev == abbrev)
                    {
                        return abbrev;
                    }
                    if (found == "")
                    {
                        found = info.Abbrev;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// The direction of a point at (RA, Dec) in degrees as the sky has turned.
        /// </summary>
        public Vector3 Direction(float ra, float dec)
        {
            double lambda = MathHelper.ToRadians(ra + 180f) + CurentRA;
            double delta = MathHelper.ToRadians(dec);
            return new Vector3((float)(-Math.Cos(delta) * Math.Sin(lambda)), (float)Math.Sin(delta), (float)(-Math.Cos(delta) * Math.Cos(lambda)));
        }

        public void Draw()
        {
            GraphicsDevice device = DarkSkiesGame.Device;
            Viewport viewport = device.Viewport;
            Matrix view = Matrix.Invert(Matrix.CreateFromYawPitchRoll(DarkSkiesGame.Camera.cameraYaw, DarkSkiesGame.Camera.cameraPitch, 0f) * Matrix.CreateRotationX(MathHelper.ToRadians(-latitude)));
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, viewport.AspectRatio, 0.1f, 10f);

            List<VertexPositionColor> lines = new List<VertexPositionColor>();
            Color lineColor = new Color(60, 110, 200);
            foreach (ConstellationInfo info in DarkSkiesGame.Constellations)
            {
                int[] pairs;
                if (figures.TryGetValue(info.Abbrev, out pairs) &&
                    (!DisplaySingleConstellation || info.Abbrev == CurrentConstellation || info.Abbrev == ConstellationHelp))
                {
                    foreach (int star in pairs)
                    {
                        lines.Add(new VertexPositionColor(Direction(stars[star].X, stars[star].Y), lineColor));
                    }
                }
            }
            if (lines.Count > 0)
            {
                effect.View = view;
                effect.Projection = projection;
                effect.CurrentTechnique.Passes[0].Apply();
                device.DrawUserPrimitives(PrimitiveType.LineList, lines.ToArray(), 0, lines.Count / 2);
            }

            spriteBatch.Begin();
            foreach (Vector3 star in stars)
            {
                Vector2 position;
                if (Project(Direction(star.X, star.Y), view, projection, out position))
                {
                    float size = MathHelper.Clamp(4.5f - star.Z, 1f, 6f);
                    spriteBatch.Draw(dot, new Rectangle((int)(position.X - size / 2), (int)(position.Y - size / 2), (int)size, (int)size), Color.White * MathHelper.Clamp(1.2f - star.Z / 6f, 0.3f, 1f));
                }
            }

            foreach (ConstellationInfo info in DarkSkiesGame.Constellations)
            {
                Vector2 position;
                if ((renderConstellationLabels || (Mode == SpaceMode.Practice && info.Abbrev == CurrentConstellation)) &&
                    Project(Direction(info.RAMid, info.DecMid), view, projection, out position))
                {
                    spriteBatch.DrawString(font, info.Constellation, position, Color.LightSteelBlue, 0f, font.MeasureString(info.Constellation) / 2, 0.5f, SpriteEffects.None, 0f);
                }
            }

            Vector2 marker;
            if (ConstellationHelp.Length > 0 && Project(Direction(helpRA, helpDec), view, projection, out marker))
            {
                spriteBatch.Draw(dot, new Rectangle((int)marker.X - 8, (int)marker.Y - 8, 16, 16), Color.Gold * 0.6f);
            }

            Vector2 moon;
            if (Project(Direction(MathHelper.ToDegrees(DarkSkiesGame.moonRA), 0f), view, projection, out moon))
            {
                int cellWidth = moonTexture.Width / 3;
                int cellHeight = moonTexture.Height / 5;
                spriteBatch.Draw(moonTexture, new Rectangle((int)moon.X - 24, (int)moon.Y - 24, 48, 48), new Rectangle(DarkSkiesGame.moonCol * cellWidth, DarkSkiesGame.moonRow * cellHeight, cellWidth, cellHeight), Color.White);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Screen position of a direction; false when it lies behind the camera.
        /// </summary>
        bool Project(Vector3 direction, Matrix view, Matrix projection, out Vector2 position)
        {
            Vector3 screen = DarkSkiesGame.Device.Viewport.Project(direction, projection, view, Matrix.Identity);
            position = new Vector2(screen.X, screen.Y);
            return Vector3.Transform(direction, view).Z < 0f;
        }
    }
}

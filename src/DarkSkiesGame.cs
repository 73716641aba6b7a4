/*
 * The game: a 1280x720 window whose first screen is the main menu. It owns the shared state the
 * screens use through statics (the sky, the camera, the input, the constellation list, the
 * content manager and device, the button art), reads the constellation list at start, plays the
 * sounds and music, and asks the gamer services about the trial, purchases and sign-in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace DarkSkies
{
    public class DarkSkiesGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public static Space mySpace;
        public static Camera Camera;
        public static Input Input;
        public static List<ConstellationInfo> Constellations;
        public static ContentManager ContentMgr;
        public static GraphicsDevice Device;
        public static Texture2D TextureButtons;

        /// <summary>
        /// Top left corners of the button pictures on the button sheet: 0 to 5 are the main menu's
        /// Hunt, Explore, Screen Saver, Credits, Buy and Exit, 7 to 9 the location menu's North,
        /// South and Back.
        /// </summary>
        public static Vector2[] ButtonLocations =
        {
            new Vector2(0, 0), new Vector2(0, 62), new Vector2(0, 124), new Vector2(0, 186),
            new Vector2(0, 248), new Vector2(0, 310), Vector2.Zero,
            new Vector2(0, 372), new Vector2(0, 434), new Vector2(0, 496),
        };

        public static PlayerIndex PlayerIndex;
        public static int moonCol;
        public static int moonRow;
        public static float moonRA;
        public static float currentRA;
        public static float currentDec;
        public static float InvertY = 1f;
        public static bool IsGamePaused;

        static SoundEffectInstance music;
        static SoundEffectInstance night;

        public DarkSkiesGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            ContentMgr = Content;

            Constellations = ReadConstellations(Path.Combine(AppContext.BaseDirectory, "Content", "data", "constellations.txt"));
            mySpace = new Space();
            Input = new Input(this);
            Camera = new Camera(this);
            Components.Add(Camera);

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            screenManager.AddScreen(new MainMenuScreen(), null);
        }

        /// <summary>
        /// Each line: Abbrev RALow RAHigh RAMid DecLow DecHigh DecMid Flags Name, angles in
        /// degrees, Flags holding N (northern), S (southern) and T (trial).
        /// </summary>
        static List<ConstellationInfo> ReadConstellations(string path)
        {
            List<ConstellationInfo> list = new List<ConstellationInfo>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split(' ', 9);
                list.Add(new ConstellationInfo
                {
                    Abbrev = f[0],
                    RALow = float.Parse(f[1], CultureInfo.InvariantCulture),
                    RAHigh = float.Parse(f[2], CultureInfo.InvariantCulture),
                    RAMid = float.Parse(f[3], CultureInfo.InvariantCulture),
                    DecLow = float.Parse(f[4], CultureInfo.InvariantCulture),
                    DecHigh = float.Parse(f[5], CultureInfo.InvariantCulture),
                    DecMid = float.Parse(f[6], CultureInfo.InvariantCulture),
                    IsNorthern = f[7].Contains('N'),
                    IsSouthern = f[7].Contains('S'),
                    TrialOnly = f[7].Contains('T'),
                    Constellation = f[8],
                });
            }
            return list;
        }

        protected override void Initialize()
        {
            // The screens' LoadContent, run by the screen manager's Initialize, reads the device.
            Device = GraphicsDevice;
            base.Initialize();
        }

        protected override void LoadContent()
        {
            TextureButtons = Content.Load<Texture2D>("textures/buttons");
            mySpace.LoadContent();

            music = Content.Load<SoundEffect>("sounds/music").CreateInstance();
            music.IsLooped = true;
            SetMusicVolume(0.75f);
            music.Play();
            night = Content.Load<SoundEffect>("sounds/night").CreateInstance();
            night.IsLooped = true;
        }

        protected override void Update(GameTime gameTime)
        {
            mySpace.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            mySpace.Draw();
            base.Draw(gameTime);
        }

        public static bool IsTrialMode
        {
            get { return Guide.IsTrialMode; }
        }

        /// <summary>
        /// True when the player's signed-in gamer may buy content.
        /// </summary>
        public static bool CanPlayerBuyGame()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex];
            return gamer != null && gamer.Privileges.AllowPurchaseContent;
        }

        public static void ShowBuyScreen()
        {
            Guide.ShowMarketplace(PlayerIndex);
        }

        public static void SignInToXbox()
        {
            Guide.ShowSignIn(1, false);
        }

        /// <summary>
        /// The signed-in gamer's invert-Y preference; false when nobody is signed in.
        /// </summary>
        public static bool DefaultInvertYAxis()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex];
            return gamer != null && gamer.GameDefaults.InvertYAxis;
        }

        public static void PlaySound(string name)
        {
            ContentMgr.Load<SoundEffect>("sounds/" + name).Play();
        }

        public static void PlayWoosh()
        {
            PlaySound("woosh");
        }

        public static void PlayMenuSelect()
        {
            PlaySound("menuselect");
        }

        public static void PlayNight()
        {
            night.Play();
        }

        public static void StopNight()
        {
            night.Stop();
        }

        public static void SetMusicVolume(float volume)
        {
            music.Volume = volume;
        }
    }
}

/*
 * Runs the real game from its start under a script: a component added to the game advances the
 * script once a drawn frame (after SDL's events are pumped), presses pad buttons through SDL's
 * virtual joystick, and ends the game when the script ends or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using DarkSkies;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DarkSkies.Tests
{
    public enum Pad { A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftShoulder = 9, RightShoulder = 10, Up = 11, Down = 12 }

    public abstract class GameRunner
    {
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static readonly List<DarkSkiesGame> games = new List<DarkSkiesGame>();
        protected DarkSkiesGame Game;
        IntPtr joystick;
        readonly List<Pad> toPress = new List<Pad>();
        int held;
        int pressWait;

        /// <summary>
        /// Runs the game until the script ends; each number the script yields is a count of frames
        /// to wait. Returns false when the game quit before the script ended.
        /// </summary>
        protected bool Run(IEnumerable<int> script)
        {
            // Not disposed, and kept from the finalizers: MonoGame's DesktopGL cannot start a
            // second game in a process after disposing the first.
            // The game's statics outlive it: start each game as a fresh process would.
            DarkSkiesGame.PlayerIndex = PlayerIndex.One;
            DarkSkiesGame.IsGamePaused = false;
            Game = new DarkSkiesGame();
            games.Add(Game);
            int index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            joystick = SDL_JoystickOpen(index);
            Driver driver = new Driver(this, script.GetEnumerator());
            Game.Components.Add(driver);
            try
            {
                Game.Run();
            }
            finally
            {
                SetTrial(true);
                SDL_JoystickClose(joystick);
                SDL_JoystickDetachVirtual(index);
            }
            driver.Error?.Throw();
            return driver.Finished;
        }

        /// <summary>
        /// Presses the buttons one after another, each held for four frames; returns the frames
        /// to wait for them all.
        /// </summary>
        protected int Press(params Pad[] buttons)
        {
            toPress.AddRange(buttons);
            return buttons.Length * 8 + 4;
        }

        /// <summary>
        /// Holds the left stick; SDL's Y axis points down.
        /// </summary>
        protected void Stick(short x, short y)
        {
            SDL_JoystickSetVirtualAxis(joystick, 0, x);
            SDL_JoystickSetVirtualAxis(joystick, 1, y);
        }

        /// <summary>
        /// From the main menu: the menu entry, the location entry, then past the help screen into
        /// the gameplay, waiting until it takes input.
        /// </summary>
        protected IEnumerable<int> ToGameplay(int menuEntry, int locationEntry)
        {
            for (int i = 0; i < menuEntry; i++)
                yield return Press(Pad.Down);
            yield return Press(Pad.A);
            for (int i = 0; i < locationEntry; i++)
                yield return Press(Pad.Down);
            yield return Press(Pad.A, Pad.A) + 100;
            Assert.Equal("GameplayScreen", ScreenNames);
        }

        /// <summary>
        /// Turns the camera straight at (ra, dec) in degrees, undoing the latitude's tilt.
        /// </summary>
        protected static void PointAt(float ra, float dec)
        {
            Vector3 local = Vector3.Transform(DarkSkiesGame.mySpace.Direction(ra, dec), Matrix.CreateRotationX(MathHelper.ToRadians(DarkSkiesGame.mySpace.latitude)));
            DarkSkiesGame.Camera.cameraYaw = (float)Math.Atan2(-local.X, -local.Z);
            DarkSkiesGame.Camera.cameraPitch = (float)Math.Asin(local.Y);
        }

        /// <summary>
        /// How many pixels of the frame drawn so far, in the area (the whole frame when null), match.
        /// </summary>
        protected int CountPixels(Func<Color, bool> match, Rectangle? area = null)
        {
            Rectangle rect = area ?? new Rectangle(0, 0, 1280, 720);
            Color[] pixels = new Color[rect.Width * rect.Height];
            Game.GraphicsDevice.GetBackBufferData(rect, pixels, 0, pixels.Length);
            return pixels.Count(match);
        }

        protected int CountPixels(Color color)
        {
            return CountPixels(p => p.R == color.R && p.G == color.G && p.B == color.B);
        }

        protected GameScreen[] Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single().GetScreens(); }
        }

        protected GameScreen Top
        {
            get { return Screens.Last(); }
        }

        /// <summary>
        /// The class names of the screens, bottom first.
        /// </summary>
        protected string ScreenNames
        {
            get { return string.Join(" ", Screens.Select(s => s.GetType().Name)); }
        }

        protected static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Whether the sound has been played (loaded) since the game started.
        /// </summary>
        protected static bool Played(string sound)
        {
            return ((System.Collections.IDictionary)Field(DarkSkiesGame.ContentMgr, "loadedAssets")).Contains("sounds/" + sound);
        }

        /// <summary>
        /// Turns the stand-in's trial off, as a purchase would; test code alone does this.
        /// </summary>
        protected static void SetTrial(bool trial)
        {
            typeof(Microsoft.Xna.Framework.GamerServices.Guide).GetField("isTrialMode", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, trial);
        }

        class Driver : DrawableGameComponent
        {
            GameRunner runner;
            IEnumerator<int> script;
            int wait;
            public bool Finished;
            public ExceptionDispatchInfo Error;

            public Driver(GameRunner runner, IEnumerator<int> script) : base(runner.Game)
            {
                this.runner = runner;
                this.script = script;
                DrawOrder = int.MaxValue;
            }

            public override void Draw(GameTime gameTime)
            {
                if (runner.pressWait > 0 && --runner.pressWait == 4)
                {
                    SDL_JoystickSetVirtualButton(runner.joystick, (int)runner.held, 0);
                }
                if (runner.pressWait == 0 && runner.toPress.Count > 0)
                {
                    runner.held = (int)runner.toPress[0];
                    runner.toPress.RemoveAt(0);
                    SDL_JoystickSetVirtualButton(runner.joystick, runner.held, 1);
                    runner.pressWait = 8;
                }
                if (wait-- > 0)
                    return;
                try
                {
                    if (script.MoveNext())
                    {
                        wait = script.Current;
                        return;
                    }
                    Finished = true;
                }
                catch (Exception e)
                {
                    Error = ExceptionDispatchInfo.Capture(e);
                }
                Game.Exit();
            }
        }
    }
}

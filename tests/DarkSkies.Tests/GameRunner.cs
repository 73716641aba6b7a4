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

        protected DarkSkiesGame Game;
        IntPtr joystick;
        readonly Dictionary<Pad, int> held = new Dictionary<Pad, int>();

        /// <summary>
        /// Runs the game until the script ends; each number the script yields is a count of frames
        /// to wait. Returns false when the game quit before the script ended.
        /// </summary>
        protected bool Run(IEnumerable<int> script)
        {
            using (Game = new DarkSkiesGame())
            {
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
                    SDL_JoystickClose(joystick);
                    SDL_JoystickDetachVirtual(index);
                }
                driver.Error?.Throw();
                return driver.Finished;
            }
        }

        /// <summary>
        /// Holds the button down for a few frames.
        /// </summary>
        protected void Tap(Pad button)
        {
            SDL_JoystickSetVirtualButton(joystick, (int)button, 1);
            held[button] = 4;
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
                foreach (Pad button in runner.held.Keys.ToArray())
                {
                    if (--runner.held[button] == 0)
                    {
                        runner.held.Remove(button);
                        SDL_JoystickSetVirtualButton(runner.joystick, (int)button, 0);
                    }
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
                SetTrial(true);
                Game.Exit();
            }
        }
    }
}

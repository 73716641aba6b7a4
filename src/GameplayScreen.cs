/*
 * Runs the constellation-finding game screen on top of the shared sky view in DarkSkiesGame. The
 * constructor resets each constellation's Located flag, counts those in the current hemisphere as
 * the score total, and picks the first eligible one as the target. Each Update turns the camera
 * yaw and pitch into a right ascension and declination, drives the help-mode pulse and beep, and
 * ages the feedback timers. HandleInput acts on gamepad presses: A checks whether the view hits
 * the target, the bumpers move between unlocated targets, X cycles the help mode, and B and Y
 * toggle display flags. Draw renders the HUD from the same fields and copies the view coordinates
 * back to DarkSkiesGame. The target index findConstellation ties these together and becomes -1
 * once no unlocated target remains.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DarkSkies
{
    class GameplayScreen : GameScreen
    {
        ContentManager content;
        SpriteFont gameFont;
        Texture2D crosshairTexture;
        Texture2D compassTexture;
        /// <summary>
        /// View direction in sky coordinates, recomputed every Update; by the time HandleInput and
        /// Draw read them, RA is in degrees in [0, 360) and Dec is in degrees.
        /// </summary>
        private float currentRA;
        private float currentDec;
        /// <summary>
        /// Sound helper advanced by the frame time in Update; no sound is played through it in this
        /// screen.
        /// </summary>
        SoundFx fx = new SoundFx();
        private bool showHud = true;

        /// <summary>
        /// Latches for edge detection: each is set when its button goes down and cleared on
        /// release, so holding a button acts only once.
        /// </summary>
        private bool lastButtonDownA;
        private bool lastButtonDownB;
        private bool lastButtonDownX;
        private bool lastButtonDownY;
        private bool lastLeftBumperDown;
        private bool lastRightBumperDown;
        /// <summary>
        /// Seconds since the screen was created, capped just above 1; HandleInput ignores all input
        /// until it reaches 1, so a press carried over from the menu is not acted on.
        /// </summary>
        private float elapsedTime;
        /// <summary>
        /// When set, Draw shows the "not available" message; Update clears it after about 1.3
        /// seconds.
        /// </summary>
        private bool bNotAvailable;
        private float notAvailableElapsedTime;

        /// <summary>
        /// Index into DarkSkiesGame.Constellations of the current target, or -1 when
        /// FindNext/FindPreviousConstellation find nothing left to locate.
        /// </summary>
        int findConstellation;
        /// <summary>
        /// Only one of these two is set at a time; each shows its icon for about 3 seconds, timed
        /// by elapsedFind.
        /// </summary>
        private bool ConstellationFound;
        private bool ConstellationNotFound;
        private float elapsedFind;
        Texture2D foundTexture;
        Texture2D notFoundTexture;
        /// <summary>
        /// Score shown as numConstellationsFound/maxNumberConstellations; the total counts every
        /// constellation in the hemisphere, trial-only or not.
        /// </summary>
        private int numConstellationsFound;
        private int maxNumberConstellations;
        /// <summary>
        /// 0 is no help, 1 pulses the crosshair and beeps faster as the view nears the target, and
        /// 2 hands the target to mySpace.ConstellationHelp; X cycles 0, 1, 2, 0.
        /// </summary>
        private int helpMode;
        private float helpDistance;
        /// <summary>
        /// Crosshair visibility in help mode 1; UpdateFinder flips it every pulseDuration seconds
        /// and adds up the time in lastPulse.
        /// </summary>
        private bool pulseHud;
        private float lastPulse;
        private float pulseDuration;
        /// <summary>
        /// Viewport size divided by a 1920x1080 layout, so HUD positions written in 1080p pixels
        /// scale to any resolution.
        /// </summary>
        private float scaleHeight;
        private float scaleWidth;

        public GameplayScreen()
        {
            // Puts the shared sky view into play state: labels off, single-constellation display
            // on, no highlighted constellation, and the camera level and facing yaw 0.
            this.helpMode = 0;
            this.maxNumberConstellations = 0;
            this.numConstellationsFound = 0;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            DarkSkiesGame.mySpace.renderConstellationLabels = false;
            DarkSkiesGame.mySpace.DisplaySingleConstellation = true;
            DarkSkiesGame.mySpace.CurrentConstellation = "";
            DarkSkiesGame.Camera.cameraYaw = 0f;
            DarkSkiesGame.Camera.cameraPitch = 0f;
            DarkSkiesGame.mySpace.CurrentConstellation = "";

            // Picks a random cell for the moon: column 0 to 2 and row 0 to 4, since the upper
            // bound of Next is exclusive.
            Random rnd = new Random();
            DarkSkiesGame.moonCol = rnd.Next(0, 3);
            DarkSkiesGame.moonRow = rnd.Next(0, 5);

            // One pass does three things: it clears Located, counts hemisphere matches into the
            // total, and takes the first eligible index as the target. In trial mode only
            // TrialOnly entries are eligible. For example, in the north with entries 0 (northern)
            // and 3 (northern, TrialOnly), the trial target is 3 and the full-game target is 0. If
            // nothing is eligible, findConstellation keeps its default of 0.
            bool found = false;
            for (int i = 0; i < DarkSkiesGame.Constellations.Count; ++i)
            {
                ConstellationInfo info = DarkSkiesGame.Constellations[i];
                info.Located = false;
                if ((info.IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                    (info.IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                {
                    maxNumberConstellations++;
                }

                if (!found)
                {
                    if ((info.IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                        (info.IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                    {
                        if (DarkSkiesGame.IsTrialMode)
                        {
                            if (info.TrialOnly == true)
                            {
                                findConstellation = i;
                                found = true;
                            }
                        }
                        else
                        {
                            findConstellation = i;
                            found = true;
                        }
                    }
                }
            }
        }

        public override void LoadContent()
        {
            // InvertY is a sign multiplier, -1 or 1, that DarkSkiesGame applies to vertical stick
            // input.
            if (DarkSkiesGame.DefaultInvertYAxis())
            {
                DarkSkiesGame.InvertY = -1f;
            }
            else
            {
                DarkSkiesGame.InvertY = 1f;
            }

            // For example, a 1280x720 viewport gives about 0.667 for both factors, so the score at
            // x = 1600 is drawn at about x = 1067.
            this.scaleHeight = DarkSkiesGame.Device.Viewport.Height / 1080f;
            this.scaleWidth = DarkSkiesGame.Device.Viewport.Width / 1920f;

            Random rnd = new Random();
            // Places the moon at a random angle in [0, 2π) radians.
            DarkSkiesGame.moonRA = (float)rnd.NextDouble() * MathHelper.TwoPi;

            DarkSkiesGame.SetMusicVolume(0.25f);
            DarkSkiesGame.PlayNight();
            DarkSkiesGame.mySpace.isMenus = false;

            // The ContentManager is created only once and released in UnloadContent; all textures
            // and the font below come from it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services , "Content");

            gameFont = content.Load<SpriteFont>("fonts/gamefont");

            // Resets the game clock after the loads so the time spent loading does not arrive as
            // one long frame.
            ScreenManager.Game.ResetElapsedTime();

            this.crosshairTexture = content.Load<Texture2D>("textures/crosshair");
            this.compassTexture = content.Load<Texture2D>("textures/compass");
            this.foundTexture = content.Load<Texture2D>("textures/correct");
            this.notFoundTexture = content.Load<Texture2D>("textures/wrong");

            // Clears Located again, so every target is unlocated when the screen starts, whatever
            // happened between construction and loading.
            for (int i = 0; i < DarkSkiesGame.Constellations.Count; ++i)
            {
                ConstellationInfo info = DarkSkiesGame.Constellations[i];
                info.Located = false;
            }
        }

        public override void UnloadContent()
        {
            // Restores the shared state to what the menus expect: louder music, night sound
            // stopped, camera level, no highlighted or help constellation.
            DarkSkiesGame.mySpace.renderConstellationLabels = false;

            DarkSkiesGame.SetMusicVolume(0.75f);
            DarkSkiesGame.StopNight();
            DarkSkiesGame.mySpace.isMenus = true;

            DarkSkiesGame.Camera.cameraYaw = 0f; //zero out
            DarkSkiesGame.Camera.cameraPitch = 0f;  //zero out

            DarkSkiesGame.mySpace.DisplaySingleConstellation = true;
            DarkSkiesGame.mySpace.CurrentConstellation = "";
            DarkSkiesGame.mySpace.ConstellationHelp = "";
            this.helpMode = 0;
            this.content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Input is polled only while this screen has focus. UpdateGameLogic still runs when it
            // is covered, so currentRA and currentDec keep following the camera.
            if (IsActive)
            {
                DarkSkiesGame.Input.Update(gameTime);
            }

            UpdateGameLogic(gameTime);

            // TimeSpan.Milliseconds is only the millisecond part of the interval, so each timer
            // step in this screen adds at most 0.999 seconds, even for a longer frame.
            this.fx.Update(gameTime.ElapsedGameTime.Milliseconds / 1000.0f);

            if (elapsedTime < 1.0f)
            {
                elapsedTime += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
            }

            // The "not available" message stays up for about 1.3 seconds after the last trigger; B
            // and Y restart this timer, while A and the help-mode reset do not.
            if (bNotAvailable)
            {
                notAvailableElapsedTime += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
                if (notAvailableElapsedTime > 1.3f)
                {
                    bNotAvailable = false;
                    notAvailableElapsedTime = 0.0f;
                }
            }

            // The found or not-found icon stays for about 3 seconds; a new A press resets
            // elapsedFind to 0 and starts the count again.
            if (ConstellationFound || ConstellationNotFound)
            {
                elapsedFind += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
                if (elapsedFind > 3.0f)
                {
                    this.ConstellationFound = false;
                    this.ConstellationNotFound = false;
                    elapsedFind = 0.0f;
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (elapsedTime < 1.0f)
            {
                return;
            }

            if (input == null)
                throw new ArgumentNullException("input");

            // ControllingPlayer must have a value here; the button checks below read the shared
            // DarkSkiesGame.Input gamepad at this index, not the states passed in.
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamepadState = input.CurrentGamePadStates[playerIndex];

            bool gamePadDisconnected = !gamepadState.IsConnected && input.GamePadWasConnected[playerIndex];

            if (input.IsPauseGame(ControllingPlayer))
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
            else
            {
                if (DarkSkiesGame.mySpace.Mode != SpaceMode.ScreenSaver && !DarkSkiesGame.IsGamePaused)
                {
                    // Once every target is located, only pause still responds, and the
                    // Congratulations text stays up.
                    if (findConstellation == -1)
                    {
                        return;
                    }

                    // A does something only in Play mode with the camera pitched above 0. The
                    // view's RA and Dec, both in degrees, go to mySpace.FindConstellation together
                    // with the target's abbreviation, and the result counts as found only when it
                    // returns that same abbreviation.
                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.A == ButtonState.Pressed && this.lastButtonDownA == false)
                    {
                        if (DarkSkiesGame.mySpace.Mode == SpaceMode.Play)
                        {
                            if (DarkSkiesGame.Camera.cameraPitch > 0f)
                            {
                                String find = DarkSkiesGame.mySpace.FindConstellation(this.currentRA, this.currentDec, DarkSkiesGame.Constellations[findConstellation].Abbrev);
                                if (find == DarkSkiesGame.Constellations[findConstellation].Abbrev)
                                {
                                    DarkSkiesGame.mySpace.CurrentConstellation = find;
                                    // The target is marked Located before FindNextConstellation
                                    // runs, so the search skips it and can return -1 when it was
                                    // the last one.
                                    DarkSkiesGame.Constellations[findConstellation].Located = true;
                                    this.ConstellationFound = true;
                                    this.ConstellationNotFound = false;
                                    this.elapsedFind = 0.0f;
                                    FindNextConstellation();
                                    DarkSkiesGame.PlaySound("UI_Misc20");
                                    this.numConstellationsFound++;

                                    // If help mode 2 had a help target, it is moved to the new
                                    // target. The check for -1 stops an out-of-range index after
                                    // the final find.
                                    if (DarkSkiesGame.mySpace.ConstellationHelp.Length > 0 && findConstellation > -1)
                                    {
                                        DarkSkiesGame.mySpace.ConstellationHelp = DarkSkiesGame.Constellations[findConstellation].Abbrev;
                                        DarkSkiesGame.mySpace.helpRA = DarkSkiesGame.Constellations[findConstellation].RAMid;
                                        DarkSkiesGame.mySpace.helpDec = DarkSkiesGame.Constellations[findConstellation].DecMid;
                                    }
                                }
                                else
                                {
                                    this.ConstellationNotFound = true;
                                    this.ConstellationFound = false;
                                    this.elapsedFind = 0.0f;
                                    DarkSkiesGame.PlaySound("UIerror5");
                                }
                            }
                        }
                        else
                        {
                            // Outside Play mode, A only shows the message; the latch below is
                            // still set, so holding A does not raise it again.
                            this.bNotAvailable = true;
                        }
                        this.lastButtonDownA = true;
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.A == ButtonState.Released)
                    {
                        this.lastButtonDownA = false;
                    }


                    // B toggles between showing one constellation and showing all. Outside Play,
                    // the latch is never set, so holding B restarts the 1.3 second message on
                    // every frame.
                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.B == ButtonState.Pressed && this.lastButtonDownB == false)
                    {
                        if (DarkSkiesGame.mySpace.Mode == SpaceMode.Play)
                        {
                            this.lastButtonDownB = true;
                            DarkSkiesGame.mySpace.DisplaySingleConstellation = !DarkSkiesGame.mySpace.DisplaySingleConstellation;
                        }
                        else
                        {
                            this.bNotAvailable = true;
                            this.notAvailableElapsedTime = 0.0f;
                        }
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.B == ButtonState.Released)
                    {
                        this.lastButtonDownB = false;
                    }

                    // Y toggles the constellation labels, with the same latch behaviour as B
                    // outside Play mode.
                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.Y == ButtonState.Pressed && this.lastButtonDownY == false)
                    {
                        if (DarkSkiesGame.mySpace.Mode == SpaceMode.Play)
                        {
                            this.lastButtonDownY = true;
                            DarkSkiesGame.mySpace.renderConstellationLabels = !DarkSkiesGame.mySpace.renderConstellationLabels;
                        }
                        else
                        {
                            this.bNotAvailable = true;
                            this.notAvailableElapsedTime = 0.0f;
                        }
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.Y == ButtonState.Released)
                    {
                        this.lastButtonDownY = false;
                    }

                    // The bumpers move the target backward or forward through the unlocated,
                    // eligible constellations and wrap around the list. In help mode 2 the new
                    // target becomes the help target; in any other mode the help target is
                    // cleared.
                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed && this.lastLeftBumperDown == false)
                    {
                        this.lastLeftBumperDown = true;
                        FindPreviousConstellation();
                        if (helpMode == 2 && findConstellation > -1)
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = DarkSkiesGame.Constellations[findConstellation].Abbrev;
                            DarkSkiesGame.mySpace.helpRA = DarkSkiesGame.Constellations[findConstellation].RAMid;
                            DarkSkiesGame.mySpace.helpDec = DarkSkiesGame.Constellations[findConstellation].DecMid;
                        }
                        else
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = "";
                        }
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.LeftShoulder == ButtonState.Released)
                    {
                        this.lastLeftBumperDown = false;
                    }

                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.RightShoulder == ButtonState.Pressed && this.lastRightBumperDown == false)
                    {
                        this.lastRightBumperDown = true;
                        FindNextConstellation();
                        if (helpMode == 2 && findConstellation > -1)
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = DarkSkiesGame.Constellations[findConstellation].Abbrev;
                            DarkSkiesGame.mySpace.helpRA = DarkSkiesGame.Constellations[findConstellation].RAMid;
                            DarkSkiesGame.mySpace.helpDec = DarkSkiesGame.Constellations[findConstellation].DecMid;
                        }
                        else
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = "";
                        }
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.RightShoulder == ButtonState.Released)
                    {
                        this.lastRightBumperDown = false;
                    }

                    // X cycles helpMode 0, 1, 2, 0; only mode 2 sets a help target in mySpace, and
                    // the other modes clear it.
                    if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.X == ButtonState.Pressed && this.lastButtonDownX == false)
                    {
                        this.lastButtonDownX = true;
                        this.helpMode++;
                        if (this.helpMode > 2)
                        {
                            this.helpMode = 0;
                        }
                        if (helpMode == 2 && findConstellation > -1)
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = DarkSkiesGame.Constellations[findConstellation].Abbrev;
                            DarkSkiesGame.mySpace.helpRA = DarkSkiesGame.Constellations[findConstellation].RAMid;
                            DarkSkiesGame.mySpace.helpDec = DarkSkiesGame.Constellations[findConstellation].DecMid;
                        }
                        else
                        {
                            DarkSkiesGame.mySpace.ConstellationHelp = "";
                        }
                    }
                    else if (DarkSkiesGame.Input.GamePads[playerIndex].Buttons.X == ButtonState.Released)
                    {
                        this.lastButtonDownX = false;
                    }

                    // Help needs Play mode; in any other mode a nonzero help mode drops to 0, the
                    // message is raised, and the help target is cleared, on every frame this is
                    // true.
                    if (DarkSkiesGame.mySpace.Mode != SpaceMode.Play && this.helpMode > 0)
                    {
                        this.helpMode = 0;
                        this.bNotAvailable = true;
                        DarkSkiesGame.mySpace.ConstellationHelp = "";
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // TransitionAlpha goes up while the screen fades in; it is used as the crosshair's red
            // channel and the compass's colour channels, so they brighten with the transition.
            byte fade = TransitionAlpha;

            if (DarkSkiesGame.mySpace.Mode != SpaceMode.ScreenSaver)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                if (showHud)
                {
                    // The crosshair is a square 1.5% of the viewport width, placed at 49.8% of
                    // each axis, and drawn only when looking above the horizon in Play mode. It
                    // shows in help mode 0, during the on half of the pulse in mode 1, and never
                    // in mode 2, and it is hidden while any feedback icon or message is up.
                    if (DarkSkiesGame.Camera.cameraPitch > 0f && DarkSkiesGame.mySpace.Mode == SpaceMode.Play)
                    {
                        Rectangle r = new Rectangle((int)(0.498f * viewport.Width), (int)(0.498f * viewport.Height), (int)(0.015f * viewport.Width), (int)(0.015f * viewport.Width));
                        if (this.helpMode == 0 || (this.pulseHud == true && this.helpMode == 1))
                        {
                            if (this.bNotAvailable == false && this.ConstellationFound == false && this.ConstellationNotFound == false)
                            {
                                spriteBatch.Draw(this.crosshairTexture, r, new Color(fade, (byte)0, (byte)0, (byte)125));
                            }
                        }
                    }
                    // The height uses scaleWidth so the compass stays square at any aspect ratio.
                    // The 512x512 source is rotated by the camera yaw about its centre (256, 256),
                    // so the rectangle's position is where the compass centre lands.
                    Rectangle rect = new Rectangle((int)(170 * this.scaleWidth), (int)(950 * this.scaleHeight), (int)(200 * this.scaleWidth), (int)(200 * scaleWidth));
                    spriteBatch.Draw(this.compassTexture, rect, new Rectangle(0, 0, 512, 512), new Color(fade, fade, fade, (byte)75), DarkSkiesGame.Camera.cameraYaw, new Vector2(256, 256), SpriteEffects.None, 0f);

                    if (this.ConstellationFound)
                    {
                        spriteBatch.Draw(this.foundTexture,new Rectangle((int)(920f * this.scaleWidth), (int)(500f * this.scaleHeight), (int)(100f * this.scaleWidth), (int)(100f * this.scaleWidth)), Color.White);
                    }

                    if (this.ConstellationNotFound)
                    {
                        spriteBatch.Draw(this.notFoundTexture, new Rectangle((int)(920f * this.scaleWidth), (int)(500f * this.scaleHeight), (int)(100f * this.scaleWidth), (int)(100f * this.scaleWidth)), Color.White);
                    }
                }

                if (DarkSkiesGame.mySpace.Mode == SpaceMode.Play)
                {
                    if (this.helpMode == 1)
                    {
                        spriteBatch.DrawString(this.gameFont, "Help Mode A", new Vector2((int)(1550f * this.scaleWidth), (int)(930f * this.scaleHeight)), new Color(234, 199, 0, 65), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                    }
                    else if (this.helpMode == 2)
                    {
                        spriteBatch.DrawString(this.gameFont, "Help Mode B", new Vector2((int)(1550f * this.scaleWidth), (int)(930f * this.scaleHeight)), new Color(234, 199, 0, 65), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                    }

                    // When every target is located, Draw also clears the help target on each
                    // frame. In trial mode a second line is added, because only TrialOnly entries
                    // could be targets.
                    if (findConstellation == -1)
                    {
                        DarkSkiesGame.mySpace.ConstellationHelp = "";

                        spriteBatch.DrawString(gameFont, "Congratulations!", new Vector2((int)(90f * this.scaleWidth), (int)(60f * this.scaleHeight)), new Color(234, 199, 0, 100), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                        if (DarkSkiesGame.IsTrialMode)
                        {
                            spriteBatch.DrawString(this.gameFont, "Purchase the game to find them all.", new Vector2((int)(90f * this.scaleWidth), (int)(100f * this.scaleHeight)), new Color(234, 199, 0, 100), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                    }
                    }
                    else
                    {
                        spriteBatch.DrawString(gameFont, "Find " + DarkSkiesGame.Constellations[findConstellation].Constellation, new Vector2((int)(90f * this.scaleWidth), (int)(60f * this.scaleHeight)), new Color(234, 199, 0, 100), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                    }
                    spriteBatch.DrawString(this.gameFont, "Score " + this.numConstellationsFound + "/" + this.maxNumberConstellations, new Vector2((int)(1600f * this.scaleWidth), (int)(60f * this.scaleHeight)), new Color(234, 199, 0, 100), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                }

                if (this.bNotAvailable)
                {
                    spriteBatch.DrawString(this.gameFont, "Feature not available in this mode", new Vector2((int)(550f * this.scaleWidth), (int)(510f * this.scaleHeight)), new Color(234, 199, 0, 100), 0f, Vector2.Zero, this.scaleWidth, SpriteEffects.None, 0f);
                }

                spriteBatch.End();
            }

            // Copies the view coordinates, in degrees, back to the shared game state on every
            // frame, in screensaver mode too.
            DarkSkiesGame.currentRA = this.currentRA;
            DarkSkiesGame.currentDec = this.currentDec;

            // During a transition, the back buffer is darkened by the inverse of TransitionAlpha,
            // so the fade finishes at full black when the screen is fully off.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        /// <summary>
        /// Turns the camera orientation into sky coordinates. The yaw/pitch rotation is tilted
        /// about X by minus the latitude (in degrees, converted to radians), and that combined
        /// matrix is broken back into Euler angles through a quaternion. Pitch becomes the
        /// declination and yaw, less mySpace.CurentRA, becomes the right ascension. Dec is left in
        /// radians until after UpdateFinder, which expects that.
        /// </summary>
        private void UpdateGameLogic(GameTime gameTime)
        {
            float fCameraYaw = DarkSkiesGame.Camera.cameraYaw;
            float fCameraPitch = DarkSkiesGame.Camera.cameraPitch;
            float fCameraRATheta = DarkSkiesGame.mySpace.CurentRA;

            this.currentRA = fCameraYaw - fCameraRATheta;
            this.currentDec = fCameraPitch;

            //This need to be from the view up to remove any other rotational basis
            Matrix temp = Matrix.CreateFromYawPitchRoll(fCameraYaw, this.currentDec , 0f) * Matrix.CreateRotationX(MathHelper.ToRadians(-DarkSkiesGame.mySpace.latitude));
            Quaternion q = Quaternion.CreateFromRotationMatrix(temp);
            Vector3 angle = QuaternionToEuler(q);
            this.currentDec = angle.X;
            this.currentRA = angle.Y - fCameraRATheta;

            // One wrap step moves RA into about [0, 2π]; a value off by more than one turn would
            // stay outside that range.
            if (this.currentRA > MathHelper.TwoPi)
            {
                this.currentRA -= MathHelper.TwoPi;
            }
            else
            {
                if (this.currentRA < 0f)
                {
                    this.currentRA += MathHelper.TwoPi;
                }
            }

            // angle.X comes from Math.Asin and so lies within ±π/2. A value above π/2 is reflected
            // back: 1.8 rad becomes π − 1.8 ≈ 1.34 rad.
            if (this.currentDec > MathHelper.PiOver2)
            {
                this.currentDec = this.currentDec + 2f * (MathHelper.PiOver2 - this.currentDec);
            }
            else
            {
                if (this.currentDec < -MathHelper.PiOver2)
                {
                    this.currentDec = this.currentDec - (this.currentDec - MathHelper.PiOver2);
                }
            }

            // Converts RA to degrees and shifts it by half a turn into [0, 360). For example, π/2
            // rad gives 90°, then −90°, then 270°.
            this.currentRA = this.currentRA / MathHelper.TwoPi * 360f;
            this.currentRA -= 180f;

            if (this.currentRA < 0.0f)
            {
                this.currentRA += 360f;
            }

            // UpdateFinder runs while currentRA is in degrees and currentDec is still in radians;
            // the declination is converted to degrees only after it returns.
            this.UpdateFinder(gameTime);
            this.currentDec = MathHelper.ToDegrees(this.currentDec);
        }

        /// <summary>
        /// Works like a two-argument arctangent of Y over X, with the quadrant fixed up from the
        /// signs, giving (−π, π]. With X = 0 it returns π/2 when Y &gt; 0 and −π/2 otherwise, even
        /// for Y = 0. With X &lt; 0 and Y = 0 it returns −π. The final return is reached only when
        /// X is NaN.
        /// </summary>
        public static float ArcTanAngle(float X, float Y)
        {
            if (X == 0)
            {
                if (Y > 0)
                {
                    return MathHelper.PiOver2;
                }
                else
                {
                    return -MathHelper.PiOver2;
                }
            }

            if (X > 0)
            {
                return (float)Math.Atan(Y / X);
            }

            if (X < 0)
            {
                if (Y > 0)
                {
                    return (float)Math.Atan(Y / X) + MathHelper.Pi;
                }
                else
                {
                    return (float)Math.Atan(Y / X) - MathHelper.Pi;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the pitch (X) and yaw (Y) that point from one position toward another. The Y
        /// argument is the arcsine of the normalized direction's height. Yaw is measured so that
        /// looking down −Z, XNA's forward, gives 0: for (0, 0, −1), ArcTanAngle(1, −0) is 0.
        /// </summary>
        public static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            Vector3 angle = new Vector3();
            Vector3 v3 = Vector3.Normalize(location - from);
            angle.X = (float)Math.Asin(v3.Y);
            angle.Y = GameplayScreen.ArcTanAngle(-v3.Z, -v3.X);

            return angle;
        }

        /// <summary>
        /// Breaks a rotation into pitch (X), yaw (Y) and roll (Z) by rotating the forward and up
        /// axes. Pitch and yaw come from the rotated forward vector. When the forward vector is
        /// exactly straight up or down, yaw is read from the up vector and roll is set to 0.
        /// Otherwise, yaw and pitch are undone on the up vector, and roll is read from its X/Y
        /// tilt.
        /// </summary>
        public static Vector3 QuaternionToEuler(Quaternion rotation)
        {
            Vector3 forward = Vector3.Transform(Vector3.Forward, rotation);
            Vector3 up = Vector3.Transform(Vector3.Up, rotation);
            Vector3 euler = GameplayScreen.AngleTo(Vector3.Zero, forward);

            if (euler.X == MathHelper.PiOver2)
            {
                euler.Y = GameplayScreen.ArcTanAngle(up.Z, up.X);
                euler.Z = 0f;
            }
            else if (euler.X == -MathHelper.PiOver2)
            {
                euler.Y = GameplayScreen.ArcTanAngle(-up.Z, -up.X);
                euler.Z = 0f;
            }
            else
            {
                up = Vector3.Transform(up, Matrix.CreateRotationY(-euler.Y));
                up = Vector3.Transform(up, Matrix.CreateRotationX(-euler.X));
                euler.Z = GameplayScreen.ArcTanAngle(up.Y, -up.X);
            }

            return euler;
        }

        /// <summary>
        /// Searches forward from the current target for the next constellation in the hemisphere
        /// that is unlocated, eligible in trial mode, and not the current index. If nothing
        /// follows, it wraps around to index 0. If both passes fail and the current target is
        /// located, it sets -1; if the current target is not located, it stays. Callers reach it
        /// with findConstellation &gt;= 0, since HandleInput returns early on -1 and the
        /// constructor never sets -1.
        /// </summary>
        private void FindNextConstellation()
        {
            bool found = false;
            for (int i = findConstellation; i < DarkSkiesGame.Constellations.Count; ++i)
            {
                if ((DarkSkiesGame.Constellations[i].IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                    (DarkSkiesGame.Constellations[i].IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                {
                    if (DarkSkiesGame.Constellations[i].Located == false && this.findConstellation != i)
                    {
                        if (DarkSkiesGame.IsTrialMode)
                        {
                            if (DarkSkiesGame.Constellations[i].TrialOnly == true)
                            {
                                findConstellation = i;
                                found = true;
                                break;
                            }
                        }
                        else
                        {
                            findConstellation = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            if (!found)
            {
                for (int i = 0; i < DarkSkiesGame.Constellations.Count; ++i)
                {
                    if ((DarkSkiesGame.Constellations[i].IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                        (DarkSkiesGame.Constellations[i].IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                    {
                            if (DarkSkiesGame.Constellations[i].Located == false && this.findConstellation != i)
                            {
                                if (DarkSkiesGame.IsTrialMode)
                                {
                                    if (DarkSkiesGame.Constellations[i].TrialOnly == true)
                            {
                                findConstellation = i;
                                found = true;
                                break;
                            }
                                }
                                else
                                {
                                    findConstellation = i;
                                    found = true;
                                    break;
                                }
                            }
                    }
                }
            }
            if (!found && DarkSkiesGame.Constellations[this.findConstellation].Located == true)
            {
                this.findConstellation = -1;
            }
        }
        /// <summary>
        /// Mirrors FindNextConstellation going backward: it scans down from the current index,
        /// wraps to the last entry, and sets -1 under the same condition.
        /// </summary>
        private void FindPreviousConstellation()
        {
            bool found = false;
            for (int i = findConstellation; i > -1; --i)
            {
                if ((DarkSkiesGame.Constellations[i].IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                    (DarkSkiesGame.Constellations[i].IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                {
                    if (DarkSkiesGame.Constellations[i].Located == false && this.findConstellation != i)
                    {
                        if (DarkSkiesGame.IsTrialMode)
                        {
                            if (DarkSkiesGame.Constellations[i].TrialOnly == true)
                            {
                                findConstellation = i;
                                found = true;
                                break;
                            }
                        }
                        else
                        {
                            findConstellation = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            if (!found)
            {
                for (int i = DarkSkiesGame.Constellations.Count - 1; i > -1; --i)
                {
                    if ((DarkSkiesGame.Constellations[i].IsNorthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.North) ||
                        (DarkSkiesGame.Constellations[i].IsSouthern == true && DarkSkiesGame.mySpace.Location == SpaceLocation.South))
                    {
                        if (DarkSkiesGame.Constellations[i].Located == false && this.findConstellation != i)
                        {
                            if (DarkSkiesGame.IsTrialMode)
                            {
                                if (DarkSkiesGame.Constellations[i].TrialOnly == true)
                            {
                                findConstellation = i;
                                found = true;
                                break;
                            }
                            }
                            else
                            {
                                findConstellation = i;
                                found = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!found && DarkSkiesGame.Constellations[this.findConstellation].Located == true)
            {
                this.findConstellation = -1;
            }
        }
        /// <summary>
        /// Drives help mode 1: the nearer the view is to the target's middle, the faster the
        /// crosshair pulses and beeps. When the target list is finished, help mode is turned off.
        /// </summary>
        private void UpdateFinder(GameTime gameTime)
        {
            if (this.helpMode == 0)
            {
                return;
            }

            if (this.findConstellation < 0)
            {
                this.helpMode = 0;
                return;
            }

            // The player position is (RA, Dec) in degrees and is compared with the target's RAMid
            // and DecMid as they are stored.
            Vector2 playerPos = new Vector2(this.currentRA, MathHelper.ToDegrees(this.currentDec));
            Vector2 target = new Vector2(DarkSkiesGame.Constellations[this.findConstellation].RAMid, DarkSkiesGame.Constellations[this.findConstellation].DecMid);

            // Handles the 0/360 seam: player 350 and target 10 become player −10 and target 10, so
            // the distance is 20 and not 340.
            if (playerPos.X > 300f && target.X < 100f)
            {
                playerPos.X -= 360f;
            }
            else if (target.X > 300f && playerPos.X < 100f)
            {
                target.X -= 360f;
            }

            float distance = Vector2.Distance(playerPos, target);
            this.helpDistance = distance;

            //beep frequency depends on how far away the constellation is from view
            //more beeps beats the closer our view is to the constellation
            if (distance < 5f)
            {
                this.pulseDuration = 0.05f;
            }
            else if (distance < 10f)
            {
                this.pulseDuration = 0.1f;
            }
            else if (distance < 15f)
            {
                this.pulseDuration = 0.25f;
            }
            else if (distance < 30f)
            {
                this.pulseDuration = .5f;
            }
            else if (distance < 50f)
            {
                this.pulseDuration = .75f;
            }
            else if (distance < 80f)
            {
                this.pulseDuration = 1f;
            }
            else
            {
                // Beyond 80 the crosshair stays on steadily and no beeps play.
                this.pulseHud = true;
                return;
            }

            // pulseHud flips each time the timer passes pulseDuration, and a beep plays only on
            // the switch to on. So one beep comes every two pulse durations: at a distance of 12,
            // the 0.25 s step gives a beep about every 0.5 s.
            this.lastPulse += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
            if (this.lastPulse > this.pulseDuration)
            {
                this.pulseHud = !this.pulseHud;
                this.lastPulse = 0f;

                if (this.pulseHud)
                {
                    DarkSkiesGame.PlaySound("UI_Misc15");
                }
            }
        }
    }
}

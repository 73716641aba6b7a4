/*
 * Drives the whole game with scripted pad presses and stick moves to check hunting, exploring, the
 * screen saver, pausing and the camera. Between waits it reads the game's statics and the screens'
 * private fields. Each script runs inside Run's frame loop, so a failing assertion ends the game
 * and is rethrown from Run. Aiming sets the camera with PointAt, sometimes after turning the sky
 * with ToMeridian, and drawing is checked by counting pixels of known colours. The last test calls
 * Space.FindConstellation directly on a small hand-made list without running the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace DarkSkies.Tests
{
    public class GameplayTests : GameRunner
    {
        /// <summary>
        /// Counted through CountPixels(Color), which compares only R, G and B, to tell whether
        /// constellation figures are on screen.
        /// </summary>
        static readonly Color FigureColor = new Color(60, 110, 200);
        /// <summary>
        /// Counted to tell whether constellation names are drawn, as after Y turns labels on.
        /// </summary>
        static readonly Color LabelColor = Color.LightSteelBlue;
        /// <summary>
        /// A 16 by 16 square whose middle is the middle of the 1280 by 720 frame: 632 + 8 = 640 and
        /// 352 + 8 = 360.
        /// </summary>
        static readonly Rectangle Centre = new Rectangle(632, 352, 16, 16);

        /// <summary>
        /// A loose test for gold pixels: (200, 170, 50) passes, while FigureColor (60, 110, 200)
        /// fails on every bound.
        /// </summary>
        static bool Gold(Color p)
        {
            return p.R > 140 && p.G > 110 && p.B < 100;
        }

        /// <summary>
        /// Reads the hunt screen's private index into the constellation list; once the hunt is over
        /// the index is -1 and the list indexer throws, so call this only while a target remains.
        /// </summary>
        static ConstellationInfo Target(GameScreen hunt)
        {
            return DarkSkiesGame.Constellations[(int)Field(hunt, "findConstellation")];
        }

        /// <summary>
        /// Turns the sky until the constellation's middle is on the meridian.
        /// </summary>
        static void ToMeridian(ConstellationInfo info)
        {
            // The remainder keeps the dividend's sign, so CurentRA ends between -2π and 0: RAMid
            // 200 gives 380° = 6.632 rad and -6.632 % 6.283 = -0.349.
            DarkSkiesGame.mySpace.CurentRA = -MathHelper.ToRadians(info.RAMid + 180f) % MathHelper.TwoPi;
        }

        [Fact]
        public void HuntFindsTheTargetUnderTheCrosshairAndDrawsItsFigure()
        {
            // Run returns false if the game quits before the script ends, and rethrows any
            // assertion failure captured inside the frame loop.
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                // Hunt, then North; forwarding each yield keeps ToGameplay's waits, and it has
                // already asserted that gameplay is the only screen.
                foreach (int frames in ToGameplay(0, 0)) yield return frames;
                GameScreen hunt = Top;
                ConstellationInfo target = Target(hunt);
                Assert.Equal("Cas", target.Abbrev);
                Assert.Equal(DarkSkiesGame.Constellations.Count(c => c.IsNorthern), Field(hunt, "maxNumberConstellations"));
                // Nothing has been found yet, so no figure pixels are drawn.
                Assert.Equal(0, CountPixels(FigureColor));

                PointAt(target.RAMid, target.DecMid);
                // Half a turn of yaw puts the crosshair on the opposite side of the sky from the
                // target, so A must miss.
                DarkSkiesGame.Camera.cameraYaw += MathHelper.Pi;
                // Press(Pad.A) yields 12, so the script resumes 13 drawn frames later: the button
                // goes down on the next frame and up four frames after that.
                yield return Press(Pad.A);
                Assert.True((bool)Field(hunt, "ConstellationNotFound"));
                Assert.True(Played("UIerror5"));
                Assert.Equal(0, Field(hunt, "numConstellationsFound"));

                PointAt(target.RAMid, target.DecMid);
                // A yield of 2 lets three frames pass, so the game can recompute currentRA and
                // currentDec from the camera before they are checked.
                yield return 2;
                Assert.InRange(DarkSkiesGame.currentRA, target.RAMid - 0.5f, target.RAMid + 0.5f);
                Assert.InRange(DarkSkiesGame.currentDec, target.DecMid - 0.5f, target.DecMid + 0.5f);
                yield return Press(Pad.A);
                Assert.True((bool)Field(hunt, "ConstellationFound"));
                Assert.True(Played("UI_Misc20"));
                Assert.Equal(1, Field(hunt, "numConstellationsFound"));
                Assert.True(target.Located);
                Assert.Equal("Cas", DarkSkiesGame.mySpace.CurrentConstellation);
                // A find moves the hunt on to its next target.
                Assert.Equal("Cyg", Target(hunt).Abbrev);
                Assert.NotEqual(0, CountPixels(FigureColor));
            }
        }

        [Fact]
        public void HuntButtonsChangeTheTargetHelpFiguresAndNames()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                foreach (int frames in ToGameplay(0, 0)) yield return frames;
                GameScreen hunt = Top;
                // RightShoulder steps the target forward and LeftShoulder steps it back.
                yield return Press(Pad.RightShoulder);
                Assert.Equal("Cyg", Target(hunt).Abbrev);
                yield return Press(Pad.LeftShoulder);
                ConstellationInfo target = Target(hunt);
                Assert.Equal("Cas", target.Abbrev);

                yield return Press(Pad.B);
                Assert.False(DarkSkiesGame.mySpace.DisplaySingleConstellation);
                // The range stands for "at least 2000 pixels": with single-constellation display
                // off, many figures are drawn.
                Assert.InRange(CountPixels(FigureColor), 2000, int.MaxValue);
                yield return Press(Pad.B);
                Assert.Equal(0, CountPixels(FigureColor));

                Assert.Equal(0, CountPixels(LabelColor));
                yield return Press(Pad.Y);
                Assert.True(DarkSkiesGame.mySpace.renderConstellationLabels);
                Assert.NotEqual(0, CountPixels(LabelColor));

                // The help assertions below expect the constellation under the crosshair, so the
                // camera is aimed at Cas first.
                PointAt(target.RAMid, target.DecMid);
                yield return Press(Pad.X);
                // X cycles the help: the first press gives mode 1 with nothing gold at the centre,
                // the second shows Cas's help there, and the third returns to mode 0 with the help
                // text cleared.
                Assert.Equal(1, Field(hunt, "helpMode"));
                Assert.True(Played("UI_Misc15"));
                Assert.Equal(0, CountPixels(Gold, Centre));
                yield return Press(Pad.X);
                Assert.Equal("Cas", DarkSkiesGame.mySpace.ConstellationHelp);
                Assert.NotEqual(0, CountPixels(Gold, Centre));
                yield return Press(Pad.X);
                Assert.Equal(0, Field(hunt, "helpMode"));
                Assert.Equal("", DarkSkiesGame.mySpace.ConstellationHelp);
            }
        }

        [Fact]
        public void HuntEndsOnceEveryTargetIsFound()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                foreach (int frames in ToGameplay(0, 0)) yield return frames;
                GameScreen hunt = Top;
                // Trial mode is on here, so the hunt runs only over northern constellations marked
                // TrialOnly; the loop stops at that count so Target is never read after the index
                // drops to -1.
                int targets = DarkSkiesGame.Constellations.Count(c => c.IsNorthern && c.TrialOnly);
                for (int i = 0; i < targets; i++)
                {
                    ConstellationInfo target = Target(hunt);
                    // PointAt reads the sky through mySpace.Direction, so the sky is turned first
                    // and the camera is then aimed at where the target lies.
                    ToMeridian(target);
                    PointAt(target.RAMid, target.DecMid);
                    yield return Press(Pad.A);
                    Assert.True(target.Located);
                }
                Assert.Equal(-1, Field(hunt, "findConstellation"));
                Assert.Equal(targets, Field(hunt, "numConstellationsFound"));
            }
        }

        [Fact]
        public void ExploreOffersNoHuntButtonsAndNamesTheConstellationUnderTheCrosshair()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                // One Down selects Explore, the second main menu entry; North is kept.
                foreach (int frames in ToGameplay(1, 0)) yield return frames;
                GameScreen explore = Top;
                foreach (Pad button in new[] { Pad.A, Pad.B, Pad.Y, Pad.X })
                {
                    yield return Press(button);
                    // In Explore each hunt button only raises the not-available flag.
                    Assert.True((bool)Field(explore, "bNotAvailable"));
                    // Waiting until the flag clears lets the next button raise it afresh; a yield
                    // of 1 lets two frames pass.
                    while ((bool)Field(explore, "bNotAvailable"))
                        yield return 1;
                }
                // The four presses changed neither the single-constellation display nor the
                // labels.
                Assert.True(DarkSkiesGame.mySpace.DisplaySingleConstellation);
                Assert.False(DarkSkiesGame.mySpace.renderConstellationLabels);

                foreach (string abbrev in new[] { "Cas", "Leo" })
                {
                    ConstellationInfo info = DarkSkiesGame.Constellations.Single(c => c.Abbrev == abbrev);
                    PointAt(info.RAMid, info.DecMid);
                    // Three frames let the game update its current constellation and redraw before
                    // the counts.
                    yield return 3;
                    Assert.Equal(abbrev, DarkSkiesGame.mySpace.CurrentConstellation);
                    Assert.NotEqual(0, CountPixels(FigureColor));
                    Assert.NotEqual(0, CountPixels(LabelColor));
                }
            }
        }

        [Fact]
        public void ScreenSaverNeedsAFullCopyAndTurnsTheSkyBehindTheMenusAndInItself()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                // Entry 2 is Screen Saver; in trial mode choosing it leaves the main menu alone.
                yield return Press(Pad.Down, Pad.Down, Pad.A);
                Assert.Equal("MainMenuScreen", ScreenNames);
                float before = DarkSkiesGame.mySpace.CurentRA;
                yield return 60;
                // WrapAngle keeps a wrap through ±π from spoiling the difference; a positive
                // result means CurentRA fell, by 0.04 to 1 rad over 60 frames.
                Assert.InRange(MathHelper.WrapAngle(before - DarkSkiesGame.mySpace.CurentRA), 0.04f, 1f);

                // With the trial off, the same still-selected entry now opens the screen saver.
                SetTrial(false);
                yield return Press(Pad.A) + 100;
                Assert.Equal("GameplayScreen", ScreenNames);
                Assert.Equal(SpaceMode.ScreenSaver, DarkSkiesGame.mySpace.Mode);
                // No pixel in the frame passes the Gold test in the screen saver.
                Assert.Equal(0, CountPixels(Gold));
                before = DarkSkiesGame.mySpace.CurentRA;
                yield return 60;
                Assert.InRange(MathHelper.WrapAngle(before - DarkSkiesGame.mySpace.CurentRA), 0.04f, 1f);
            }
        }

        [Fact]
        public void SouthHuntsTheSouthernSkyOnAFullCopy()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                // South is not offered in the trial, so the trial is turned off before the
                // location menu is reached.
                SetTrial(false);
                foreach (int frames in ToGameplay(0, 1)) yield return frames;
                GameScreen hunt = Top;
                // The latitude is compared as an exact float.
                Assert.Equal(125f, DarkSkiesGame.mySpace.latitude);
                Assert.Equal(DarkSkiesGame.Constellations.Count(c => c.IsSouthern), Field(hunt, "maxNumberConstellations"));
                ConstellationInfo target = Target(hunt);
                Assert.True(target.IsSouthern);
                ToMeridian(target);
                PointAt(target.RAMid, target.DecMid);
                yield return Press(Pad.A);
                Assert.True(target.Located);
            }
        }

        [Fact]
        public void PauseResumesOrQuitsToTheMainMenu()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                foreach (int frames in ToGameplay(0, 0)) yield return frames;
                yield return Press(Pad.Start);
                Assert.Equal("GameplayScreen PauseMenuScreen", ScreenNames);
                // IsGamePaused is static; Run resets it before every game.
                Assert.True(DarkSkiesGame.IsGamePaused);
                yield return Press(Pad.A) + 40;
                Assert.Equal("GameplayScreen", ScreenNames);
                Assert.False(DarkSkiesGame.IsGamePaused);
                // Start, Down, A picks the pause menu's second entry; 3 × 8 + 4 + 40 = 68 frames.
                yield return Press(Pad.Start, Pad.Down, Pad.A) + 40;
                Assert.Equal("MainMenuScreen", ScreenNames);
            }
        }

        [Fact]
        public void TheLeftStickTurnsTheCameraUpToStraightUpButNotWhilePaused()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                foreach (int frames in ToGameplay(0, 0)) yield return frames;
                // Full right and full up, since SDL's Y axis points down.
                Stick(32767, -32768);
                yield return 120;
                // Exact equality: after 120 frames the pitch is expected to stop at π/2, not pass
                // it.
                Assert.Equal(MathHelper.PiOver2, DarkSkiesGame.Camera.cameraPitch);
                Assert.InRange(DarkSkiesGame.Camera.cameraYaw, -10f, -1.5f);
                Stick(0, 0);
                yield return Press(Pad.Start);
                float yaw = DarkSkiesGame.Camera.cameraYaw;
                // While paused, a full-right stick for 10 frames must leave the yaw as it was.
                Stick(32767, 0);
                yield return 10;
                Assert.Equal(yaw, DarkSkiesGame.Camera.cameraYaw);
                Stick(0, 0);
            }
        }

        [Fact]
        public void FindConstellationPrefersTheAskedOneAndWrapsThroughZero()
        {
            // Aaa's RA range runs from 350 through 0 to 20; Bbb overlaps it for RA 10 to 20 and
            // Dec 10 to 30.
            DarkSkiesGame.Constellations = new List<ConstellationInfo>
            {
                new ConstellationInfo { Abbrev = "Aaa", RALow = 350, RAHigh = 20, DecLow = 0, DecHigh = 30 },
                new ConstellationInfo { Abbrev = "Bbb", RALow = 10, RAHigh = 40, DecLow = 10, DecHigh = 40 },
            };
            Space space = new Space();
            // RA 355 lies only in Aaa's wrapped range.
            Assert.Equal("Aaa", space.FindConstellation(355, 5, ""));
            // (15, 20) lies in both; with no preference the answer is Aaa.
            Assert.Equal("Aaa", space.FindConstellation(15, 20, ""));
            // The same point gives the asked Bbb when it contains the point.
            Assert.Equal("Bbb", space.FindConstellation(15, 20, "Bbb"));
            // RA 30 and Dec 35 fall outside Aaa, so Bbb wins even though Aaa was asked for.
            Assert.Equal("Bbb", space.FindConstellation(30, 35, "Aaa"));
            // No constellation contains RA 100, so the result is empty.
            Assert.Equal("", space.FindConstellation(100, 20, "Aaa"));
        }
    }
}

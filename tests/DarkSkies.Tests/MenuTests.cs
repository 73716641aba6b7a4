/*
 * Runs the game from its start and walks the main menu and its sub-screens with scripted pad
 * presses, checking the stack of screens by class name after each step. Menu texts are read from
 * the screens' private entry lists, and sounds through the content manager's loaded assets. Trial
 * mode is switched off by reflection to see what a full copy changes.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DarkSkies.Tests
{
    public class MenuTests : GameRunner
    {
        /// <summary>
        /// Reads a menu screen's private entry list and returns the texts in menu order.
        /// </summary>
        static string[] Entries(object menu)
        {
            return ((IList<MenuEntry>)Field(menu, "menuEntries")).Select(e => e.Text).ToArray();
        }

        [Fact]
        public void StartShowsTheMainMenuAndMovingTheSelectionPlaysTheSelectSound()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                yield return 10;
                Assert.Equal("MainMenuScreen", ScreenNames);
                // In trial mode Buy is the fifth of six entries.
                Assert.Equal(new[] { "Hunt", "Explore", "Screen Saver", "Credits", "Buy", "Exit" }, Entries(Top));
                // The select sound is not loaded until the selection first moves.
                Assert.False(Played("menuselect"));
                yield return Press(Pad.Down);
                Assert.True(Played("menuselect"));
            }
        }

        [Fact]
        public void HuntAndExploreLeadThroughTheLocationMenuAndHelpToGameplay()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                yield return Press(Pad.A);
                Assert.Equal("LocationMenuScreen", ScreenNames);
                Assert.Equal(SpaceMode.Play, DarkSkiesGame.mySpace.Mode);
                // The location menu's third entry goes back to the main menu.
                yield return Press(Pad.Down, Pad.Down, Pad.A);
                Assert.Equal("MainMenuScreen", ScreenNames);

                yield return Press(Pad.Down, Pad.A);
                Assert.Equal(SpaceMode.Practice, DarkSkiesGame.mySpace.Mode);
                // South is not in the trial: it stays on the location menu.
                yield return Press(Pad.Down, Pad.A);
                Assert.Equal("LocationMenuScreen", ScreenNames);
                yield return Press(Pad.Up, Pad.A);
                // Choosing North pushes the help screens over the location menu.
                Assert.Equal("LocationMenuScreen Help HelpScreen", ScreenNames);
                yield return Press(Pad.B) + 40;
                Assert.Equal("LocationMenuScreen", ScreenNames);
                // A on North opens the help again, and the second A passes it into gameplay.
                yield return Press(Pad.A, Pad.A) + 10;
                Assert.Equal("GameplayScreen", ScreenNames);
                Assert.Equal(SpaceMode.Practice, DarkSkiesGame.mySpace.Mode);
                Assert.Equal(SpaceLocation.North, DarkSkiesGame.mySpace.Location);
            }
        }

        [Fact]
        public void CreditsReturnToTheMainMenuOnAOrB()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                yield return Press(Pad.Down, Pad.Down, Pad.Down, Pad.A);
                // Entry 3 is Credits.
                Assert.Equal("MainMenuScreen Credits CreditsScreen", ScreenNames);
                yield return Press(Pad.B) + 40;
                Assert.Equal("MainMenuScreen", ScreenNames);
                // Credits close on A as well as on B.
                yield return Press(Pad.Down, Pad.Down, Pad.Down, Pad.A, Pad.A) + 40;
                Assert.Equal("MainMenuScreen", ScreenNames);
            }
        }

        [Fact]
        public void BuyAsksToSignInOrGoesBackAndLeavesTheMenuOnAFullCopy()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                yield return Press(Pad.Down, Pad.Down, Pad.Down, Pad.Down, Pad.A) + 20;
                Assert.Equal("MainMenuScreen Buy BuyScreen", ScreenNames);
                yield return Press(Pad.A) + 40;
                Assert.Equal("MainMenuScreen", ScreenNames);
                yield return Press(Pad.Down, Pad.Down, Pad.Down, Pad.Down, Pad.A) + 20;
                yield return Press(Pad.B) + 40;
                Assert.Equal("MainMenuScreen", ScreenNames);

                // After the trial ends the Buy entry disappears, so Exit moves up to the fifth
                // place.
                SetTrial(false);
                yield return 2;
                Assert.Equal(new[] { "Hunt", "Explore", "Screen Saver", "Credits", "Exit" }, Entries(Top));
            }
        }

        [Fact]
        public void ExitOrBackQuitsButBDoesNot()
        {
            // Entry 5 is Exit; Run returns false because the game quits before the script ends.
            Assert.False(Run(Script(Pad.Down, Pad.Down, Pad.Down, Pad.Down, Pad.Down, Pad.A)));
            Assert.False(Run(Script(Pad.Back)));
            IEnumerable<int> Script(params Pad[] quit)
            {
                // B on the main menu must leave it in place.
                yield return Press(Pad.B);
                Assert.Equal("MainMenuScreen", ScreenNames);
                yield return Press(quit);
            }
        }
    }
}

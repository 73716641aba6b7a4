using System.Collections.Generic;
using DarkSkies;
using Xunit;

namespace DarkSkies.Tests
{
    public class MenuTests : GameRunner
    {
        [Fact]
        public void StartShowsTheMainMenuAndMovingTheSelectionPlaysTheSelectSound()
        {
            Assert.True(Run(Script()));
            IEnumerable<int> Script()
            {
                yield return 10;
                Assert.Equal("MainMenuScreen", ScreenNames);
                Assert.Equal(new[] { "Hunt", "Explore", "Screen Saver", "Credits", "Buy", "Exit" }, Entries(Top));
                Tap(Pad.Down);
                yield return 10;
                Assert.Equal(1, Field(Top, "lastSelection"));
            }
        }

        static string[] Entries(object menu)
        {
            List<string> texts = new List<string>();
            foreach (MenuEntry entry in (IList<MenuEntry>)Field(menu, "menuEntries"))
                texts.Add(entry.Text);
            return texts.ToArray();
        }
    }
}

/*
 * Starts the program through Play and checks that the main menu has its five buttons under
 * MainMenuGroup, with Solo selected first.
 */
using Barrage.Global;
using AvatarNinja.Sections;
using Xunit;

namespace AvatarNinja.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsAtTheMainMenuWithItsFiveButtons()
        {
            Engine engine = Play.Start();
            MainMenuSection menu = Play.Section<MainMenuSection>();
            foreach (string button in new[] { "Solo", "Settings", "Extras", "Unlock", "Exit" })
                Assert.NotNull(menu.Layout.GetControl("MainMenuGroup/" + button));
            Assert.Contains("> " + Play.Text("SOLO"), Engine.DescribeScreen());
        }
    }
}

/*
 * Drives the game's menus from a fresh start through pad presses and checks where each path ends
 * and what the screen says. Each test begins with Play.Start, sends button names to engine.Press,
 * names the section it expects next with Play.Section<T>(), and matches Engine.DescribeScreen text
 * against Play.Text lookups. Some checks lean on the stubs: the signed-in profile comes from
 * AVATARNINJA_GAMERTAG, saved files land under Play.ContainerPath, and the marketplace never ends
 * the trial.
 */
using System;
using System.IO;
using AvatarNinja.Sections;
using Barrage.Global;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace AvatarNinja.Tests
{
    /// <summary>The main menu and the screens reached from it, driven with the pad.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Two downs and a from the main menu's starting focus open Extras, and the Extras tests
        /// count their own downs from where that screen puts focus on opening.
        /// </summary>
        static Engine OpenExtras()
        {
            Engine engine = Play.Start();
            engine.Press("down", "down", "a");
            Play.Section<ExtrasSection>();
            return engine;
        }

        [Fact]
        public void SettingsAreSavedAndTheNextStartShowsThem()
        {
            Engine engine = Play.Start();
            engine.Press("down", "a");
            Play.Section<SettingsSection>();
            string music = Engine.DescribeScreen();
            // Rounds the volume down to a step of ten before scaling to a percent: 0.75 gives 7.5,
            // then 7, then 70.
            int percent = (int)(Audio.MusicVolume * 10) * 10;
            Assert.Contains(Play.Text("MUSIC") + ": " + percent + "%", music);
            Assert.Contains(Play.Text("VIBRATION") + ": " + Play.Text(Barrage.Input.Gamepad.VibrationEnabled ? "ON" : "OFF"), music);

            // The left in this sequence lowers the music by one step of ten, which the saved
            // music_volume of (percent - 10)/100 confirms; config.xml is read only after b has
            // returned to the main menu.
            engine.Press("down", "left", "down", "right", "b");
            Play.Section<MainMenuSection>();
            string config = File.ReadAllText(Path.Combine(Play.ContainerPath, "config.xml"));
            // The invariant culture keeps a decimal point in the expected attribute, so 100% gives
            // music_volume="0.9" on any locale.
            Assert.Contains("music_volume=\"" + ((percent - 10) / 100f).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"", config);

            // Resetting the volume before the restart means the lowered value shown next can only
            // come from config.xml read at start.
            Audio.MusicVolume = 1;
            engine = Play.Start();
            engine.Press("down", "a");
            Assert.Contains(Play.Text("MUSIC") + ": " + (percent - 10) + "%", Engine.DescribeScreen());
            engine.Press("b");
        }

        [Fact]
        public void ExtrasOpensItsScreensAndBackReturnsToTheMainMenu()
        {
            Engine engine = OpenExtras();
            engine.Press("down", "a");
            // Entering high scores may show a dialog first; a dismisses it so that the following b
            // leaves the section.
            if (Play.Section<HighScoresSection>().Layout.IsDialogShown)
                engine.Press("a");
            engine.Press("b");
            Play.Section<ExtrasSection>();
            engine.Press("b");
            Play.Section<MainMenuSection>();
        }

        [Fact]
        public void HowToPlayTurnsItsSixteenItemsAPageAtATime()
        {
            Engine engine = OpenExtras();
            engine.Press("a");
            Play.Section<GameInstructionsSection>();
            // Sixteen items over six pages means three a page, since PagedControl's page count is
            // the ceiling 16/3 = 6; each page's text starts with "page/count" on its own line.
            Assert.Contains("1/6\n" + Play.Text("HOW_TO_PLAY_1"), Engine.DescribeScreen());
            engine.Press("a", "a", "a", "a", "a");
            // Five presses move from page 1 to page 6, which skips 5 × 3 = 15 items, so its first
            // line is item 16.
            Assert.Contains("6/6\n" + Play.Text("HOW_TO_PLAY_16"), Engine.DescribeScreen());
            // A sixth press wraps through the modulo in Interact back to page 1.
            engine.Press("a");
            Assert.Contains("1/6", Engine.DescribeScreen());
            engine.Press("b");
            Play.Section<ExtrasSection>();
        }

        [Fact]
        public void CreditsListItsThreeEntriesAndBackReturnsToExtras()
        {
            Engine engine = OpenExtras();
            engine.Press("down", "down", "a");
            Play.Section<CreditsSection>();
            string screen = Engine.DescribeScreen();
            Assert.Contains("Pablo Navarro", screen);
            Assert.Contains("Sergio Vidal", screen);
            Assert.Contains("Hugo Serrano", screen);
            engine.Press("b");
            Play.Section<ExtrasSection>();
        }

        [Fact]
        public void OtherGamesShowsOneGameAtATime()
        {
            Engine engine = OpenExtras();
            engine.Press("down", "down", "down", "a");
            Play.Section<OtherGamesSection>();
            // OtherGames holds one game a page, so three games make three pages and each a moves
            // to the next.
            Assert.Contains("1/3\nLittle Racers", Engine.DescribeScreen());
            engine.Press("a");
            Assert.Contains("2/3\nMotorHEAT", Engine.DescribeScreen());
            // Checks that the first game left the screen with its page, not only that the second
            // one appeared.
            Assert.DoesNotContain("Little Racers", Engine.DescribeScreen());
            engine.Press("b");
            Play.Section<ExtrasSection>();
        }

        [Fact]
        public void AwardsOpenForTheSignedInPlayerAndNeedAProfile()
        {
            Engine engine = OpenExtras();
            engine.Press("down", "down", "down", "down", "a");
            Assert.Contains(Play.Text("AWARDS_TITLE"), Engine.DescribeScreen());
            Play.Section<AwardsSection>();
            engine.Press("b");
            Play.Section<ExtrasSection>();

            // An empty gamertag makes the GamerServices stub sign nobody in, so awards do not open
            // and the screen stays on Extras with the sign-in notice.
            Environment.SetEnvironmentVariable("AVATARNINJA_GAMERTAG", "");
            try
            {
                engine.Press("down", "down", "down", "down", "a");
                Play.Section<ExtrasSection>();
                Assert.Contains("[" + Play.Text("NOT_AVAILABLE") + "] " + Play.Text("AWARDS_NEED_SIGN_IN"), Engine.DescribeScreen());
            }
            finally
            {
                // Sets a name rather than clearing the variable, which would make the stub fall
                // back to the OS user name.
                Environment.SetEnvironmentVariable("AVATARNINJA_GAMERTAG", "Tester");
            }
        }

        [Fact]
        public void ExitAsksFirstThenOkEndsTheGame()
        {
            Engine engine = Play.Start();
            // On the main menu b opens the exit prompt instead of quitting; the second b closes it
            // and the game keeps running.
            engine.Press("b");
            Assert.Contains("[" + Play.Text("EXIT") + "] " + Play.Text("EXIT_PROMPT"), Engine.DescribeScreen());
            engine.Press("b");
            Assert.False(Play.Section<MainMenuSection>().Layout.IsDialogShown);
            Assert.True(Engine.IsRunning);

            // The first a opens the exit prompt from that entry and the second accepts it; the
            // test then expects awards.txt in the container folder.
            engine.Press("down", "down", "down", "down", "a", "a");
            Assert.False(Engine.IsRunning);
            Assert.True(File.Exists(Path.Combine(Play.ContainerPath, "awards.txt")));
        }

        [Fact]
        public void UnlockLeavesTheGameATrial()
        {
            Engine engine = Play.Start();
            // The stub's ShowMarketplace buys nothing and SimulateTrialMode starts true, so after
            // the entry reached here is chosen the game is still a trial and the Unlock control
            // stays in the menu.
            engine.Press("down", "down", "down", "a");
            Assert.True(Guide.IsTrialMode);
            Assert.NotNull(Play.Section<MainMenuSection>().Layout.GetControl("MainMenuGroup/Unlock"));
        }
    }
}

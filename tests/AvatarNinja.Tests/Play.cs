using System;
using System.IO;
using System.Runtime.CompilerServices;
using Barrage.GameUtils.Sections;
using Barrage.Global;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarNinja.Tests
{
    /// <summary>Runs the real program frame by frame, a line of pad input a frame, as the terminal does.</summary>
    static class Play
    {
        public static readonly string SaveDirectory = Path.Combine(Path.GetTempPath(), "avatarninja-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void UseOwnStorage()
        {
            Environment.SetEnvironmentVariable("AVATARNINJA_SAVE_DIR", SaveDirectory);
            Environment.SetEnvironmentVariable("AVATARNINJA_GAMERTAG", "Tester");
        }

        public static string ContainerPath { get { return Path.Combine(SaveDirectory, AvatarNinjaGame.ContainerName); } }

        /// <summary>Starts Engine and AvatarNinjaGame as Program.Main does and steps to the main menu, its trial message closed.</summary>
        public static Engine Start()
        {
            Engine engine = new Engine(1280, 720, true, true, true);
            engine.Start(new AvatarNinjaGame());
            engine.Step();
            Assert.IsType<Sections.MainMenuSection>(Engine.Game.CurrentSection);
            if (((LayoutSection)Engine.Game.CurrentSection).Layout.IsDialogShown)
                engine.Step("a");
            return engine;
        }

        /// <summary>One frame a line; a line of null is a frame with no input.</summary>
        public static void Press(this Engine engine, params string[] lines)
        {
            foreach (string line in lines)
            {
                engine.Step(line);
                if (Engine.Game.NextGameSection != null || Engine.Game.NextGameSectionId >= 0)
                    engine.Step();
            }
        }

        public static void Frames(this Engine engine, int count, string line = null)
        {
            for (int i = 0; i < count; i++)
                engine.Step(line);
        }

        public static T Section<T>() where T : class
        {
            return Assert.IsType<T>(Engine.Game.CurrentSection);
        }

        public static string Text(string key)
        {
            return Barrage.Language.LanguageManager.Texts[key];
        }
    }
}

using System;
using System.IO;
using System.Runtime.CompilerServices;
using AvatarNinja.Logic;
using AvatarNinja.Sections;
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

        /// <summary>What the engine printed since the last Start.</summary>
        public static StringWriter Printed { get; private set; }

        /// <summary>Starts Engine and AvatarNinjaGame as Program.Main does and steps to the main menu, its trial message closed.</summary>
        public static Engine Start()
        {
            Engine.Output = Printed = new StringWriter();
            Engine engine = new Engine(1280, 720, true, true, true);
            engine.Start(new AvatarNinjaGame());
            engine.Step();
            if (Section<MainMenuSection>().Layout.IsDialogShown)
                engine.Step("a");
            return engine;
        }

        /// <summary>From the main menu, Solo, then the frames until the stage is being played.</summary>
        public static Engine StartRun(Engine engine = null)
        {
            engine = engine ?? Start();
            engine.Press("a");
            engine.Until(() => Engine.Game.CurrentSection is StageSection && GameManager.CurrentGame.Stage.IsInPlayableState);
            return engine;
        }

        public static Stage Stage { get { return GameManager.CurrentGame.Stage; } }

        /// <summary>
        /// Plays on without a press until the stage ends; returns the score it ended with, which the
        /// results show and the table keeps (a bonus touched as the player stops may still add later).
        /// </summary>
        public static long UntilTheEnd(this Engine engine)
        {
            long final = -1;
            GameManager.CurrentGame.OnStageFinished += data => final = data.ScoreManager.CurrentScore;
            engine.Until(() => final >= 0);
            return final;
        }

        /// <summary>One frame a line, and the frame that opens the next section when a line asked for one.</summary>
        public static void Press(this Engine engine, params string[] lines)
        {
            foreach (string line in lines)
            {
                engine.Step(line);
                if (Engine.Game.NextGameSection != null || Engine.Game.NextGameSectionId >= 0)
                    engine.Step();
            }
        }

        /// <summary>Steps with the same line every frame until the condition holds; fails after max frames.</summary>
        public static void Until(this Engine engine, Func<bool> condition, string line = null, int max = 20000)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < max, "The condition did not come true in " + max + " frames.");
                engine.Step(line);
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

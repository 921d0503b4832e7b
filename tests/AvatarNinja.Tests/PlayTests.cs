/*
 * Drives the real game through Play's helpers to check whole runs: the path from Solo through
 * loading and the countdown to the results, each hazard's avoiding action, the pickup of bonuses
 * by height, the level-up, pausing, retry and exit from the results, and the trial limit. Tests
 * lay their own one-thing patterns ahead of the track with Spawn, then move the player with RunTo,
 * which keeps pressing a to hold the rhythm while waiting. Every test starts its own engine and
 * reads the shared current game through Play.Stage and GameManager.CurrentGame.
 */
using System.Linq;
using AvatarNinja.Logic;
using AvatarNinja.Logic.Entities;
using AvatarNinja.Logic.Patterns;
using AvatarNinja.Sections;
using Barrage.Global;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace AvatarNinja.Tests
{
    /// <summary>Runs of the stage, from Solo on the main menu, played with the pad.</summary>
    public class PlayTests
    {
        /// <summary>Lays a pattern of one thing, 15 m clear on each side, where the track ends; returns its X.</summary>
        static float Spawn(System.Action<HazardPattern> add)
        {
            HazardPattern pattern = new HazardPattern();
            pattern.setSize(30, 1);
            add(pattern);
            Stage stage = Play.Stage;
            // X is computed from the track's width before the spawn, so it points at the thing's
            // centre, 15 m into a pattern that starts PatternSpawnDistance past where the track
            // ended.
            float x = stage.CurrentWidth + GameGlobals.PatternSpawnDistance + 15;
            stage.SpawnPattern(pattern);
            return x;
        }

        /// <summary>Keeps the rhythm with a until the player is at x, then presses the line there.</summary>
        static void RunTo(Engine engine, float x, string line = "a")
        {
            // The player keeps pressing a every frame on the way, so the rhythm does not fall
            // while waiting.
            engine.Until(() => Play.Stage.PlayerCharacter.Position.X >= x, "a");
            // The given line is pressed once, on the first frame after the player reaches x; for
            // example, RunTo(engine, x, "a x") presses a and x together there.
            engine.Step(line);
        }

        [Fact]
        public void SoloPlaysAGameFromLoadingToItsResults()
        {
            Engine engine = Play.Start();
            // Press adds the frame that opens the next section, so a single a on Solo lands in the
            // loading section.
            engine.Press("a");
            Play.Section<LoadingSection>();
            Assert.Contains(Play.Text("LOADING_TITLE"), Engine.DescribeScreen());
            Assert.Contains(Play.Text("LOADING_PLEASE_WAIT"), Engine.DescribeScreen());
            engine.Step();
            Assert.Equal(Play.Text("LOAD_COMPLETE_TITLE"), Play.Section<LoadingSection>().Layout.Title);
            // The stage opens on its countdown, whose last screen line is the number still to go.
            engine.Step();
            Play.Section<StageSection>();
            Assert.EndsWith("\n3", Engine.DescribeScreen());
            // The countdown number changes once every 60 frames, from 3 to 2 here.
            engine.Frames(60);
            Assert.EndsWith("\n2", Engine.DescribeScreen());
            engine.Until(() => Play.Stage.IsInPlayableState);
            Assert.Contains(Play.Text("GO"), Engine.DescribeScreen());
            Assert.Contains("125 M", Engine.DescribeScreen());

            // With no presses the rhythm runs down and the stage ends on its own; the world
            // ranking screen is shown at that moment.
            long score = engine.UntilTheEnd();
            Assert.True(score > 0);
            Assert.Contains(Play.Text("WORLD_RANKING_TITLE"), Engine.DescribeScreen());
            // The results appear only after these 185 frames.
            engine.Frames(185);
            string results = Engine.DescribeScreen();
            Assert.Contains(Play.Text("GAME_OVER_TITLE"), results);
            // The score is written with group separators, so 12345 reads "12,345".
            Assert.Contains(Play.Text("SCORE") + "  " + score.ToString("#,0"), results);
            Assert.Contains(Play.Text("CRASHES") + "  " + Play.Stage.PlayerCharacter.Crashes, results);
            Assert.Contains("A " + Play.Text("RETRY") + "   B " + Play.Text("EXIT"), results);
        }

        [Theory]
        [InlineData("FloatingLog", "a x")]
        [InlineData("HighWood", "a b")]
        [InlineData("Wall", "a y")]
        public void EachHazardIsAvoidedByItsActionAndCrashesWithout(string hazard, string action)
        {
            HazardType type = System.Enum.Parse<HazardType>(hazard);
            Engine engine = Play.StartRun();
            // Two identical patterns; the second is spawned after the first and so lies beyond it
            // on the track. The first is met with the action, the second without.
            float avoided = Spawn(p => p.addHazard(type, 15));
            float hit = Spawn(p => p.addHazard(type, 15));
            PlayerCharacter player = Play.Stage.PlayerCharacter;

            // The crashes are counted past the logs of the track before; the jump and the duck
            // last 600 ms, and the shuriken reaches 12 m ahead.
            RunTo(engine, avoided - 10);
            uint crashes = player.Crashes;
            // The wall is met 10 m short, inside the reach of its action; the log and the high
            // wood only 1.5 m short, so the action still lasts as the player passes.
            RunTo(engine, avoided - (type == HazardType.Wall ? 10 : 1.5f), action);
            RunTo(engine, avoided + 2);
            // No crash may be counted between 10 m before and 2 m past the avoided hazard.
            Assert.Equal(crashes, player.Crashes);

            RunTo(engine, hit + 2);
            // Pressing only a, the player crashes exactly once on the second copy.
            Assert.Equal(crashes + 1, player.Crashes);
        }

        [Fact]
        public void BonusesAndPowerUpsAreTakenWhereThePlayerReaches()
        {
            Engine engine = Play.StartRun();
            float special = Spawn(p => p.addBonus(BonusType.LowSpecialBonus, 15));
            float under = Spawn(p => p.addBonus(BonusType.HighBonus, 15));
            float jumped = Spawn(p => p.addBonus(BonusType.HighBonus, 15));
            float powerUp = Spawn(p => p.addPowerUp(PowerUpType.ExtraScore, 15));
            ScoreManager score = GameManager.CurrentGame.ScoreManager;
            float multiplier = 0;
            // The multiplier is recorded when the bonus is scored, since it keeps growing with
            // distance and the expected value must use the one at pickup.
            Play.Stage.OnBonusScore += (s, extra) => multiplier = Play.Stage.PlayerCharacter.Multiplier;

            RunTo(engine, special - 3);
            long before = score.CurrentScore;
            RunTo(engine, special + 2);
            // The low special bonus is taken just by running; it is worth SpecialBonus times the
            // multiplier, cut to a whole number by the uint cast, so 105.6 would count 105.
            Assert.Equal(before + (uint)(GameGlobals.SpecialBonus * multiplier), score.CurrentScore);

            RunTo(engine, under - 3);
            before = score.CurrentScore;
            RunTo(engine, under + 2);
            // A high bonus passed at running height is not taken and adds nothing.
            Assert.Equal(before, score.CurrentScore);

            // Pressing a and x 1.2 m ahead, the action that clears a floating log, lifts the
            // player to the high bonus.
            RunTo(engine, jumped - 1.2f, "a x");
            before = score.CurrentScore;
            RunTo(engine, jumped + 2);
            Assert.Equal(before + (uint)(GameGlobals.StandardBonus * multiplier), score.CurrentScore);

            RunTo(engine, powerUp - 1.2f, "a x");
            before = score.CurrentScore;
            RunTo(engine, powerUp + 1);
            // The extra-score power-up adds its fixed ExtraScoreBonus with no multiplier, and its
            // message appears on screen.
            Assert.Equal(before + GameGlobals.ExtraScoreBonus, score.CurrentScore);
            Assert.Contains(Play.Text("BONUS_EXTRA_SCORE"), Engine.DescribeScreen());
        }

        [Fact]
        public void LevelTwoComesAfter125Metres()
        {
            Engine engine = Play.StartRun();
            float start = Play.Stage.AdvancedDistance;
            engine.Until(() => Play.Stage.HazardsManager.CurrentLevel == 2, "a");
            // Level two starts between 125 and 126 m after the run began playing.
            Assert.InRange(Play.Stage.AdvancedDistance - start, 125, 126);
            // Each level raises the player's speed by one over the initial speed.
            Assert.Equal(GameGlobals.InitialPlayerSpeed + 1, Play.Stage.HazardsManager.PlayerSpeed);
            // One more frame is needed before the level-up message and the next distance mark
            // show.
            engine.Step("a");
            Assert.Contains(Play.Text("LEVEL_UP"), Engine.DescribeScreen());
            Assert.Contains("150 M", Engine.DescribeScreen());
        }

        [Fact]
        public void StartPausesThenResumeOrExit()
        {
            Engine engine = Play.StartRun();
            engine.Press("start");
            Assert.True(Play.Stage.IsPaused);
            // The stage timer must not move while paused.
            long time = Play.Stage.Timer.TotalTime;
            engine.Frames(30);
            Assert.Equal(time, Play.Stage.Timer.TotalTime);
            Assert.Contains("> " + Play.Text("RESUME"), Engine.DescribeScreen());
            // The pause menu takes the HUD's place, so the score label is gone.
            Assert.DoesNotContain(Play.Text("HUD_SCORE"), Engine.DescribeScreen());

            // a on the selected first entry resumes.
            engine.Press("a");
            Assert.True(Play.Stage.IsInPlayableState);
            // b on the pause menu resumes as well.
            engine.Press("start", "b");
            Assert.True(Play.Stage.IsInPlayableState);

            // Down selects the second entry, which leaves the run for the main menu.
            engine.Press("start", "down", "a");
            Play.Section<MainMenuSection>();
        }

        [Fact]
        public void ResultsRetryStartsANewGameAndExitGoesToTheMainMenu()
        {
            Engine engine = Play.StartRun();
            Stage first = Play.Stage;
            engine.Until(() => first.IsFinished);
            // An a pressed as the stage finishes leaves the stage section in place; only after the
            // results' wait does a open the loading of a new game.
            engine.Press("a");
            Play.Section<StageSection>();
            engine.Frames(180);
            engine.Press("a");
            Play.Section<LoadingSection>();

            // The new game has its own stage, so the wait is for that stage, not the finished
            // first one, to end.
            engine.Until(() => Play.Stage != null && Play.Stage != first && Play.Stage.IsFinished);
            engine.Frames(181);
            // b on the results goes back to the main menu.
            engine.Press("b");
            Play.Section<MainMenuSection>();
        }

        [Fact]
        public void TheTrialStopsAtLevelSixUntilBought()
        {
            Engine engine = Play.StartRun();
            // In trial mode the run pauses itself when level six begins.
            engine.Until(() => Play.Stage.IsPaused, "a");
            Assert.Equal(6u, Play.Stage.HazardsManager.CurrentLevel);
            string dialog = "[" + Play.Text("TRIAL_ENDED_TITLE") + "]";
            Assert.Contains(dialog, Engine.DescribeScreen());

            engine.Frames(61);
            // The empty line adds a frame after a; the game stays in trial mode, so the stage
            // stays paused under the same dialog.
            engine.Press("a", null);
            Assert.True(Guide.IsTrialMode);
            Assert.True(Play.Stage.IsPaused);
            Assert.Contains(dialog, Engine.DescribeScreen());

            engine.Frames(61);
            // b on the trial dialog ends the run and returns to the main menu.
            engine.Press("b");
            Play.Section<MainMenuSection>();
        }
    }
}

/*
 * Checks the score table: a run's score saved and read back, records with a wrong checksum
 * dropped, the high scores screen with its views and pages, the best score shown while loading,
 * the notify message, packet round trips, and the place shown outside trial mode. FreshScores
 * stands for a manager made at the next start, Record encodes a score the way a saved line is
 * written, and the tests that change the saved file or trial mode restore it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AvatarNinja.Logic;
using AvatarNinja.Scores;
using AvatarNinja.Sections;
using Barrage.GameUtils.Scores;
using Barrage.Global;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AvatarNinja.Tests
{
    /// <summary>The score table: saved at the end of a run, read back, shown and notified.</summary>
    public class ScoreTests
    {
        /// <summary>A score manager built anew, as at the next start of the program.</summary>
        class FreshScores : GameP2PScoreManager
        {
            public FreshScores() : base(null)
            {
                // Update fills the table from what is saved, so its scores are those a new start
                // would see.
                Update();
            }
        }

        static string HighscoresFile { get { return Path.Combine(Play.ContainerPath, "highscores.txt"); } }

        static string Record(GameHighscore score)
        {
            // One encoded record, its fields joined by ';'.
            StringBuilder sb = new StringBuilder();
            score.Encode(sb);
            return sb.ToString();
        }

        [Fact]
        public void ARunsScoreIsSavedAndReadBackAtTheNextStart()
        {
            long score = Play.StartRun().UntilTheEnd();
            uint level = Play.Stage.HazardsManager.CurrentLevel;

            // The saved run must come back once, with the gamer, score and level it ended with,
            // and marked local.
            GameHighscore saved = new FreshScores().AggregateHighscores.Cast<GameHighscore>()
                .Single(h => h.Gamer == "Tester" && h.Score == score && h.MaxLevel == level);
            Assert.True(saved.IsLocal);
        }

        [Fact]
        public void ARecordWithAWrongChecksumIsDropped()
        {
            Play.Start();
            string good = Record(new GameHighscore("Good", 5000, DateTime.Now, 3, 10.5f, true));
            string[] forged = Record(new GameHighscore("Forged", 5000, DateTime.Now, 3, 10.5f, true)).Split(';');
            // The second field is replaced, so the forged record no longer agrees with its own
            // fields.
            forged[1] = "9999999";
            // The file's content is kept and written back in finally, so scores saved by other
            // tests stay on disk.
            string kept = File.Exists(HighscoresFile) ? File.ReadAllText(HighscoresFile) : "";
            try
            {
                File.WriteAllLines(HighscoresFile, new[] { good, string.Join(";", forged) });
                Assert.Equal(new[] { "Good" }, new FreshScores().AggregateHighscores.Select(h => h.Gamer));
            }
            finally
            {
                File.WriteAllText(HighscoresFile, kept);
            }
        }

        [Fact]
        public void TheHighScoresScreenShowsItsViewsAFewRowsAPage()
        {
            Engine engine = Play.Start();
            for (int i = 1; i <= 6; i++)
                GameP2PScoreManager.Instance.SetNewScore(new GameHighscore("Rival" + i, 4000000000L - i, DateTime.Now, 9, 1000, true));
            GameP2PScoreManager.Instance.SetNewScore(Microsoft.Xna.Framework.PlayerIndex.One, 1234, 2, 50);
            var table = GameP2PScoreManager.Instance.AggregateHighscores;
            int mine = table.FindIndex(h => h.Gamer == "Tester");
            // Pages of five, rounded up: 8 entries give (8 + 4) / 5 = 2 pages.
            int pages = (table.Count + 4) / 5;
            // Clears the flag so the high scores warning shows on this visit.
            AvatarNinja.Config.GameConfig.HighScoresWarningShown = false;

            // Down twice and a open Extras; down and a open the high scores.
            engine.Press("down", "down", "a", "down", "a");
            Play.Section<HighScoresSection>();
            Assert.Contains("[" + Play.Text("HIGH_SCORES") + "] " + Play.Text("HIGH_SCORES_WARNING"), Engine.DescribeScreen());
            engine.Press("a");
            // Closing the warning saves its flag to config.xml.
            Assert.Contains("high_scores_warning=\"true\"", File.ReadAllText(Path.Combine(Play.ContainerPath, "config.xml")));

            // The screen opens on the friends view, where only the player is listed.
            string friends = Engine.DescribeScreen();
            Assert.Contains("> " + Play.Text("VIEW") + ": " + Play.Text("FRIENDS"), friends);
            Assert.Contains("1. Tester", friends);
            Assert.DoesNotContain("Rival", friends);

            engine.Press("left");
            string world = Engine.DescribeScreen();
            Assert.Contains(Play.Text("WORLD"), world);
            // The world view shows rank, gamer, score with separators and level.
            Assert.Contains("1. Rival1  3,999,999,999  9", world);
            Assert.Contains("5. Rival5", world);
            Assert.DoesNotContain("6. Rival6", world);
            Assert.Contains(Play.Text("PAGE") + ": 1 / " + pages, world);

            // Down selects the page control, and right moves to the next page.
            engine.Press("down", "right");
            Assert.Contains("6. Rival6", Engine.DescribeScreen());
            // Back on page 1, x jumps to the page that holds the player's entry; index 7 gives
            // page 7 / 5 + 1 = 2.
            engine.Press("left", "x");
            Assert.Contains((mine + 1) + ". Tester", Engine.DescribeScreen());
            Assert.Contains(Play.Text("PAGE") + ": " + (mine / 5 + 1) + " / " + pages, Engine.DescribeScreen());

            engine.Press("y");
            // y sends the notify message for the player's entry, and it is printed to
            // Engine.Output.
            Assert.Contains(GameP2PScoreManager.Instance.NotifyMessage((SimpleHighscore)table[mine], (uint)mine), Play.Printed.ToString());
            engine.Press("b");
            Play.Section<ExtrasSection>();
            engine.Press("down", "a");
            // Having been shown once, the warning does not come back on the next visit.
            Assert.False(Play.Section<HighScoresSection>().Layout.IsDialogShown);
        }

        [Fact]
        public void LoadingShowsThePlayersBestScore()
        {
            Engine engine = Play.Start();
            GameP2PScoreManager.Instance.SetNewScore(Microsoft.Xna.Framework.PlayerIndex.One, 4321, 3, 80);
            uint ranking;
            GameHighscore best = (GameHighscore)GameP2PScoreManager.Instance.BestEntry(Microsoft.Xna.Framework.PlayerIndex.One, out ranking);
            // a on Solo opens the loading section, which shows the player's best entry.
            engine.Press("a");
            string loading = Engine.DescribeScreen();
            Assert.Contains(Play.Text("YOUR_BEST_SCORE"), loading);
            Assert.Contains(string.Format(Play.Text("BEST_SCORE: {0}"), best.Score.ToString("#,0")), loading);
            Assert.Contains(string.Format(Play.Text("LEVEL: {0}"), best.MaxLevel), loading);
            // In trial mode the world ranking is replaced by the trial mode text.
            Assert.Contains(string.Format(Play.Text("WORLD_RANKING: {0}"), Play.Text("TRIAL_MODE")), loading);
        }

        [Fact]
        public void NotifyMessageTellsScoreLevelAndPlace()
        {
            string message = GameP2PScoreManager.Instance.NotifyMessage(new GameHighscore("Tester", 1234567, DateTime.Now, 3, 10, true), 4);
            // The place is the index plus one, so index 4 reads 5, and the score is grouped as
            // "1,234,567".
            Assert.Equal(string.Format(Play.Text("SCORE_NOTIFY_{0}_{1}_{2}"), "1,234,567", "3", "5"), message);
        }

        [Fact]
        public void AScoreGoesThroughAPacketUnchanged()
        {
            GameHighscore sent = new GameHighscore("Tester", 98765, new DateTime(2026, 12, 14, 10, 30, 0), 7, 432.25f, true);
            PacketWriter writer = new PacketWriter();
            // Write and Read each report success, and the decoded score equals the sent one, field
            // for field in its encoded form.
            Assert.True(sent.Write(writer));
            GameHighscore received = new GameHighscore();
            Assert.True(received.Read(new PacketReader(writer)));
            Assert.True(received.Equals(sent));
            Assert.Equal(Record(sent), Record(received));
        }

        [Fact]
        public void WithoutTheTrialTheHudAndResultsShowThePlace()
        {
            Engine engine = Play.Start();
            // A leader far above any run's score makes sure at least one entry is better, so
            // table[better - 1] exists.
            GameP2PScoreManager.Instance.SetNewScore(new GameHighscore("Leader", 3000000000L, DateTime.Now, 20, 5000, true));
            // Outside trial mode the HUD and results show the place; finally turns trial mode back
            // on for the other tests.
            Guide.SimulateTrialMode = false;
            try
            {
                Play.StartRun(engine);
                // One more frame lets the HUD show the current place.
                engine.Step();
                var table = GameP2PScoreManager.Instance.AggregateHighscores;
                long now = GameManager.CurrentGame.ScoreManager.CurrentScore;
                int better = table.Count(h => h.Score > now);
                string hud = Engine.DescribeScreen();
                // The place is the count of better scores plus one, with its ordinal in capitals.
                Assert.Contains((better + 1).ToString("#,0") + " " + Barrage.Global.GameMath.OrdinalFor(better + 1).ToUpper(), hud);
                // The HUD also shows the gap to the next better score.
                Assert.Contains((table[better - 1].Score - now).ToString("#,#"), hud);

                long score = engine.UntilTheEnd();
                int place = table.Count(h => h.Score > score) + 1;
                engine.Frames(185);
                // The results' place counts the scores above the final one, shown after the
                // 185-frame wait.
                Assert.Contains(Play.Text("WORLD_RANKING") + "  " + place.ToString("#,0") + Barrage.Global.GameMath.OrdinalFor(place), Engine.DescribeScreen());
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}

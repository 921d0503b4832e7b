/*
 * Checks the game's rules: the generators' pattern layouts, PatternManager's choice by level and
 * weight, the player's rhythm, crash and shield rules, and the multiplier's growth. The generator
 * and pattern tests call the logic directly, with Lists giving each generator one empty list per
 * pattern type. The player tests start a run through Play to get a live PlayerCharacter, then call
 * its methods between frames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AvatarNinja.Items.Game;
using AvatarNinja.Logic;
using AvatarNinja.Logic.Entities;
using AvatarNinja.Logic.Patterns;
using AvatarNinja.Logic.Patterns.Generators;
using Barrage.Global;
using Xunit;

namespace AvatarNinja.Tests
{
    /// <summary>The rules a run rests on: the patterns laid ahead, the player's rhythm and multiplier, and scoring.</summary>
    public class RuleTests
    {
        /// <summary>
        /// One empty list per HazardPatternType value, so a generator can add to any type's list.
        /// </summary>
        static Dictionary<HazardPatternType, List<HazardPattern>> Lists()
        {
            return System.Enum.GetValues<HazardPatternType>().ToDictionary(t => t, t => new List<HazardPattern>());
        }

        [Fact]
        public void GeneratorsLayOutTheirPatterns()
        {
            HazardPattern slots = new HazardPattern();
            // Both calls take a start and an end: a bonus goes in every 1-unit slot between 0 and
            // 5, at its centre (0.5 to 4.5), a hazard in every half-unit slot between 4 and 5
            // (4.25 and 4.75).
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, 0, 5, slots);
            GeneratorUtils.GenerateHazard(HazardType.Wall, 4, 5, slots);
            Assert.Equal(new[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f }, slots.BonusPositions[BonusType.LowBonus]);
            Assert.Equal(new[] { 4.25f, 4.75f }, slots.HazardPositions[HazardType.Wall]);

            var lists = Lists();
            // At level 1 the simple log generator adds one easy pattern 9 wide: a log at its
            // centre, a high bonus above it, and low bonuses in the other 8 slots.
            new SimpleLogPatternGenerator().Generate(1, lists);
            HazardPattern log = Assert.Single(lists[HazardPatternType.Easy]);
            Assert.Equal(9, log.Width);
            Assert.Equal(new[] { 4.5f }, log.HazardPositions[HazardType.FloatingLog]);
            Assert.Equal(new[] { 4.5f }, log.BonusPositions[BonusType.HighBonus]);
            Assert.Equal(8, log.BonusPositions[BonusType.LowBonus].Count);

            lists = Lists();
            new SimpleBonusPatternGenerator().Generate(1, lists);
            List<HazardPattern> rest = lists[HazardPatternType.Rest];
            // Of the 20 rest patterns, 4 have weight 0, which the next test shows are never
            // picked.
            Assert.Equal(20, rest.Count);
            Assert.Equal(4, rest.Count(p => p.Weight == 0));
            // The high variants, 7 plain and the 6 mixed ones, run on special bonuses.
            Assert.Equal(13, rest.Count(p => p.BonusPositions.ContainsKey(BonusType.LowSpecialBonus) && p.BonusPositions[BonusType.LowSpecialBonus].Count > 0));

            // At level 6 the first middle wall stands between high woods at 5 to 8: bonuses on both sides, none on the wall.
            lists = Lists();
            // Takes the first hard pattern the generator lays at level 6.
            new MiddleWallPatternGenerator().Generate(6, lists);
            HazardPattern middle = lists[HazardPatternType.Hard][0];
            Assert.Equal(new[] { 6.5f }, middle.HazardPositions[HazardType.Wall]);
            Assert.Equal(new[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 7.5f, 8.5f, 9.5f, 10.5f, 11.5f, 12.5f }, middle.BonusPositions[BonusType.LowBonus]);
        }

        [Fact]
        public void PatternManagerPicksByLevelAndWeight()
        {
            // PatternManager is called statically, so its loaded level is shared; it is set to
            // level 1 before picking.
            PatternManager.UpdatePatterns(1);
            List<HazardPattern> picks = Enumerable.Range(0, 2000).Select(i => PatternManager.GetNextPattern(1, 0)).ToList();
            Assert.DoesNotContain(null, picks);
            // Patterns of weight 0 never come up in 2000 picks.
            Assert.DoesNotContain(picks, p => p.Weight == 0);
            // Level 1 has no medium or hard patterns, so their share falls back to the easy logs.
            Assert.All(picks, p => Assert.True(p.HazardPositions.Keys.All(t => t == HazardType.FloatingLog || p.HazardPositions[t].Count == 0)));
            // The bounds are wide enough for random picks: about 10% of picks carry a power-up and
            // about 40% carry a hazard.
            Assert.InRange(picks.Count(p => p.PowerUpPositions.Values.Any(l => l.Count > 0)), 120, 280);
            Assert.InRange(picks.Count(p => p.HazardPositions.Values.Any(l => l.Count > 0)), 680, 920);

            PatternManager.UpdatePatterns(4);
            picks = Enumerable.Range(0, 2000).Select(i => PatternManager.GetNextPattern(4, 0.5f)).ToList();
            // By level 4, high woods and walls are among the picks.
            Assert.Contains(picks, p => p.HazardPositions.ContainsKey(HazardType.HighWood) && p.HazardPositions[HazardType.HighWood].Count > 0);
            Assert.Contains(picks, p => p.HazardPositions.ContainsKey(HazardType.Wall) && p.HazardPositions[HazardType.Wall].Count > 0);
            // Sets the shared pattern level back to 1, where a new run starts.
            PatternManager.UpdatePatterns(1);
        }

        [Fact]
        public void RhythmCrashesAndShieldFollowThePlayerRules()
        {
            Engine engine = Play.StartRun();
            PlayerCharacter player = Play.Stage.PlayerCharacter;
            // Waits out the invincibility the run starts with, so the first crash counts.
            engine.Until(() => !player.IsInvincible, "a");
            float rythm = player.Rythm, concentration = player.Concentration;
            uint crashes = player.Crashes;

            // A crash takes fixed amounts from rhythm and concentration, counts one crash and
            // makes the player invincible for CrashInvincibilityDuration.
            player.Crashed();
            Assert.Equal(rythm - GameGlobals.CrashRythmLoss, player.Rythm, 4);
            Assert.Equal(concentration - GameGlobals.CrashConcentrationLoss, player.Concentration, 4);
            Assert.Equal(crashes + 1, player.Crashes);
            Assert.Equal(GameGlobals.CrashInvincibilityDuration, player.InvincibleTimeLeft);
            // A second crash while invincible is not counted.
            player.Crashed();
            Assert.Equal(crashes + 1, player.Crashes);

            // The HUD's bars shrink from the frame's left edge, as the full bars start.
            RythmBar hudBar = new RythmBar(Play.Stage);
            hudBar.Update();
            foreach (var (name, value) in new[] { ("concentrationBar", player.Concentration), ("rythmBar", player.Rythm) })
            {
                var bar = (Barrage.Meshes.BorderedRectangle)typeof(RythmBar).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hudBar);
                Assert.Equal(-90, bar.Offset.X);
                Assert.Equal(180 * value, bar.Size.X, 3);
            }

            rythm = player.Rythm;
            engine.Step("a");
            // The rhythm lost per frame is a per-second speed, between max and min by
            // concentration, divided by the 60 frames a second.
            float loss = GameMath.Interpolate(GameGlobals.MaxRythmLossSpeed, GameGlobals.MinRythmLossSpeed, player.Concentration) / 60;
            Assert.Equal(rythm + GameGlobals.RythmStepIncrease - loss, player.Rythm, 3);
            // Early in the run the multiplier has barely grown past 1.
            Assert.True(player.Multiplier < 1.01f);
            engine.Until(() => !player.IsInvincible && player.Rythm == 1, "a");
            crashes = player.Crashes;
            // With a shield, a crash only removes the shield: rhythm stays full, no crash is
            // counted, and the player is made invincible.
            player.SetShielded();
            player.Crashed();
            Assert.False(player.Shielded);
            Assert.Equal(1, player.Rythm);
            Assert.Equal(crashes, player.Crashes);
            Assert.True(player.IsInvincible);
        }

        [Fact]
        public void MultiplierGrowsWithTheDistanceRun()
        {
            Engine engine = Play.StartRun();
            PlayerCharacter player = Play.Stage.PlayerCharacter;
            player.SetInvincible(false);
            engine.Frames(300, "a");
            // 5 s at 5 m/s with full rhythm counts 1.5 times: 37.5 m, a tenth per 50 m.
            Assert.InRange(player.Multiplier, 1.07f, 1.08f);
            // The HUD shows the multiplier to one decimal.
            Assert.Contains("X 1.0", Engine.DescribeScreen());
            // The extra multiplier adds 5, so 1.07 becomes 6.07 on the next frame.
            player.SetExtraMultiplier();
            engine.Step("a");
            Assert.InRange(player.Multiplier, 6.07f, 6.08f);
        }
    }
}

/*
 * Builds power-up patterns for any level from 1 up. Each call to Generate adds six patterns, one
 * per power-up type and each with weight 1, to the PowerUp list of the destination dictionary.
 * Each pattern is a run of low bonuses, a split group of high bonuses with the power-up in its
 * gap, and a closing run of low bonuses. Its length grows with the level.
 */
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    /// <summary>
    /// Clase que genera patrones con bonifacciones. Crea un unico patron lleno de bonus.
    /// </summary>
    class PowerUpPatternGenerator : HazardPatternGenerator
    {
        /// <see cref="HazardPatternGenerator.MinLevel"/>
        public int MinLevel
        {
            get { return 1; }
        }

        /// <see cref="HazardPatternGenerator.MaxLevel"/>
        public int MaxLevel
        {
            get { return int.MaxValue; }
        }

        /// <see cref="HazardPatternGenerator.Generate"/>
        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // The dictionary indexer throws if the destination has no PowerUp entry, so callers
            // must create that list first.
            GeneratePattern(level, PowerUpType.ExtraScore, 1, destination[HazardPatternType.PowerUp]);
            GeneratePattern(level, PowerUpType.ExtraMultiplier, 1, destination[HazardPatternType.PowerUp]);
            GeneratePattern(level, PowerUpType.Invulnerability, 1, destination[HazardPatternType.PowerUp]);
            GeneratePattern(level, PowerUpType.PerfectRythm, 1, destination[HazardPatternType.PowerUp]);
            GeneratePattern(level, PowerUpType.Shield, 1, destination[HazardPatternType.PowerUp]);
            GeneratePattern(level, PowerUpType.RecoverConcentration, 1, destination[HazardPatternType.PowerUp]);
        }

        private void GeneratePattern(uint level, PowerUpType type, int weight, List<HazardPattern> destination)
        {
            // Level 1 gives 4 low, 1 high and 9 in patternSeconds. Level 5 gives 5 low, 3 high and
            // 13.
            int lowBonusesCnt = 4+ (int)(level-1) / 4;
            int highBonusesCnt = 1 + (int)(level - 1) / 2;
            int patternSeconds = 2 * lowBonusesCnt + highBonusesCnt;
            // The pattern comes from the pool, so setSize must run before anything is added to it.
            HazardPattern hp = Pool<HazardPattern>.Fetch();
            hp.setSize(patternSeconds, weight);

            GeneratorUtils.GenerateBonus(BonusType.LowBonus, 0, lowBonusesCnt, hp);
            int lastEnd = lowBonusesCnt;
            // The high bonuses fill the first 40% and last 40% of their span and leave the middle
            // 20% free. At level 1 that is 4–4.4 and 4.6–5.
            GeneratorUtils.GenerateBonus(BonusType.HighBonus, lastEnd, lastEnd + highBonusesCnt*.4f, hp);
            GeneratorUtils.GenerateBonus(BonusType.HighBonus, lastEnd+highBonusesCnt*.6f, lastEnd + highBonusesCnt, hp);

            // The power-up sits at the centre of that gap, 4.5 at level 1.
            hp.addPowerUp(type, lastEnd + highBonusesCnt * .5f);
            lastEnd += highBonusesCnt;
            // The closing run is as long as the opening one, because patternSeconds minus (low +
            // high) equals low.
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, lastEnd, patternSeconds, hp);
            destination.Add(hp);
        }
    }
}

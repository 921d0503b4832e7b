/*
 * Each call builds one easy pattern: a run of low bonuses, then a floating log with high bonuses
 * over the same span, then another run of low bonuses. Both gaps grow with the level. The pattern
 * is fetched from a pool and appended to the Easy list.
 */
using System.Collections.Generic;
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class SimpleLogPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel
        {
            get { return 1; }
        }

        public int MaxLevel
        {
            get { return int.MaxValue; }
        }

        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // Level is unsigned, so level 0 would wrap before the cast; MinLevel is 1. Level 1
            // gives a start space of 4 and space 1, level 9 gives 6 and 5.
            int startSpace = 4 + (int)(level - 1) / 4;

            int space = 1 + (int)(level - 1) / 2;

            HazardPattern pattern = Pool<HazardPattern>.Fetch();

            // The width covers both runs plus the log span: 9 at level 1 and 17 at level 9. The
            // height is 2.
            pattern.setSize(startSpace * 2 + space, 2);

            GeneratorUtils.GenerateBonus(AvatarNinja.Logic.Entities.BonusType.LowBonus, 0, startSpace, pattern);
            GeneratorUtils.GenerateBonus(AvatarNinja.Logic.Entities.BonusType.HighBonus, startSpace, startSpace + space, pattern);

            GeneratorUtils.GenerateHazard(AvatarNinja.Logic.Entities.HazardType.FloatingLog, startSpace, startSpace + space, pattern);

            GeneratorUtils.GenerateBonus(AvatarNinja.Logic.Entities.BonusType.LowBonus, startSpace + space, startSpace * 2 + space, pattern);

            // destination must already hold an Easy entry; otherwise the indexer throws
            // KeyNotFoundException.
            destination[HazardPatternType.Easy].Add(pattern);
        }
    }
}

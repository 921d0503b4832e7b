/*
 * Adds one Hard pattern with weight 1 for level 5 and up: a low-bonus run, then a hazard span with
 * a high bonus in front of HighWood, then another low-bonus run.
 */
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class JumpTrapPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel { get { return 5; } }
        public int MaxLevel { get { return int.MaxValue; } }

        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            GeneratePattern(level, 1, destination[HazardPatternType.Hard]);
        }

        void GeneratePattern(uint level, int weight, List<HazardPattern> destination)
        {
            int startSpace = 4 + (int)(level - 1) / 4;
            int safeSpace = 1 + (int)(level - 1) / 2;
            int hazardSpace = safeSpace - 1;
            int totalSpace = 2 * startSpace + safeSpace;
            BonusType highBonus = BonusType.HighBonus;
            BonusType lowBonus = BonusType.LowBonus;

            HazardPattern pattern = Pool<HazardPattern>.Fetch();
            pattern.setSize(totalSpace, weight);
            GeneratorUtils.GenerateBonus(lowBonus, 0, startSpace, pattern);

            int currentSpace = startSpace;

            // The span splits at (hazardSpace + 1) / 2. At level 5, startSpace is 5 and safeSpace
            // is 3, so the high bonus covers 5 to 6, HighWood covers 6 to 8 and the trailing low
            // bonus covers 8 to 13.
            GeneratorUtils.GenerateBonus(highBonus, currentSpace, currentSpace + (hazardSpace + 1) / 2, pattern);
            GeneratorUtils.GenerateHazard(HazardType.HighWood, currentSpace + (hazardSpace + 1) / 2, currentSpace + safeSpace, pattern);
            currentSpace += safeSpace;

            GeneratorUtils.GenerateBonus(lowBonus, currentSpace, totalSpace, pattern);
            destination.Add(pattern);
        }
    }
}

using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    // Class to generate simple high wood patterns
    class SimpleHighWoodPatternGenerator : HazardPatternGenerator
    {
        // Interval generator conditions
        public int MinLevel { get { return 2; } }
        public int MaxLevel { get { return int.MaxValue; } }

        // Generates the respective patterns
        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // Get variables
            int woodCount = 2 + (int)(level - 1) / 4;              // Wood blocks: 2,2,2,2,3,3,3,3...
            // For example, level 3 gives 2 blocks and a distance of 2.
            int distance = 1 + (int)(level - 1) / 2;               // Distance to next bonus

            // Create the new pattern
            HazardPattern p = Pool<HazardPattern>.Fetch();
            // For example, level 3 gives a width of 2*2 + 2 = 6, and the high wood spans from 2 to
            // 4.
            p.setSize(2 * woodCount + distance, 2);

            // Generate bonuses for the patterm
            GeneratorUtils.GenerateBonus(Logic.Entities.BonusType.LowBonus, 0, 2 * woodCount + distance, p);

            // Generate high wood at the midle
            GeneratorUtils.GenerateHazard(Logic.Entities.HazardType.HighWood, woodCount, woodCount + distance, p);

            // Store the data
            destination[HazardPatternType.Easy].Add(p);
        }
    }
}

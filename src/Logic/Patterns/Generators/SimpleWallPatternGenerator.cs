using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    // Class to generate simple wall patterns
    class SimpleWallPatternGenerator : HazardPatternGenerator
    {
        // Interval generator conditions
        public int MinLevel { get { return 3; } }
        public int MaxLevel { get { return int.MaxValue; } }


        // Generates the respective patterns
        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // Get variables
            int wallCount = 1 + (int)(level - 1) / 2;       // Walls: 1,2,2,3,3,4...
            // For example, level 5 gives 3 walls and a wall distance of 5.
            int wallDistance = 4 + (int)(level - 1) / 4;    // Walls start 4m away and increase 1m each 4 levels

            // This is 0 at the minimum level 3, so the walls then touch each other.
            int distance = (int)(level - 3) / 2;           // Distance to next bonus/wall pair

            float wallWidth = GameGlobals.WallSize.X;

            // Create the new pattern
            HazardPattern p = Pool<HazardPattern>.Fetch();
            // For example, level 5 gives 2*5 + 3*0.5 + 2*1 = 13.5.
            p.setSize(2 * wallDistance + wallCount * wallWidth + (wallCount - 1) * distance, 2);

            // Generate bonuses
            GeneratorUtils.GenerateBonus(Logic.Entities.BonusType.LowBonus, 0, wallDistance, p);

            // Generate walls
            for (int i = 0; i < wallCount; i++)
                GeneratorUtils.GenerateHazard(Logic.Entities.HazardType.Wall, wallDistance + i * (distance + wallWidth), wallDistance + i * (distance + wallWidth) + wallWidth, p);

            // Generate bonuses
            for (int i = 1; i < wallCount; i++)
                GeneratorUtils.GenerateBonus(Logic.Entities.BonusType.LowBonus, wallDistance + i * (distance + wallWidth) - distance, wallDistance + i * (distance + wallWidth), p);

            // Bonus at the end
            GeneratorUtils.GenerateBonus(Logic.Entities.BonusType.LowBonus, wallDistance + wallCount * wallWidth + (wallCount - 1) * distance, 2 * wallDistance + wallCount * wallWidth + (wallCount - 1) * distance, p);

            // Store the pattern
            destination[HazardPatternType.Easy].Add(p);
        }
    }
}

/*
 * Builds one hard pattern made of consecutive walls whose count, spacing and run-up length grow
 * with the level. A pattern is fetched from the pool and sized for a run-up, the walls with gaps
 * between them, and a run-out of the same length. It is then filled with low bonuses over the open
 * stretches and one wall hazard per wall, and added to the Hard list of the destination.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class MegaWallPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel
        {
            get { return 3; }
        }

        public int MaxLevel
        {
            get { return Int32.MaxValue; }
        }

        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // (level - 1) + 1 equals level, so level 5 gives five walls.
            int wallCount = (int)(level - 1) + 1;		// number of walls increases with level

            float wallSize = GameGlobals.WallSize.X;
            // Level 3 gives 4 + 2/4 = 4, and level 5 gives 4 + 4/4 = 5.
            int slideSpace = 4 + ((int)(level - 1) / 4);		// one space is added every four levels
            // Level 3 (MinLevel) gives 0, so the walls touch, and level 5 gives 2/2 = 1.
            int wallSpace = (int)(level - 3) / 2;

            HazardPattern hp = Pool<HazardPattern>.Fetch();
            // Width is both slide spaces plus every wall plus every gap; at level 5 with wall
            // width W this is 10 + 5W + 4. The weight is 2.
            hp.setSize((2 * slideSpace) + (wallCount * wallSize) + ((wallCount - 1) * wallSpace), 2);

            // Low bonuses cover the run-up from 0 to slideSpace.
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, 0f, slideSpace, hp);
            // now add wall pattern
            for (int i = 0; i < wallCount; i++)
            {
                // Wall i spans one wall width starting at slideSpace + i * (wallSpace + wallSize);
                // at level 5, wall 1 starts at 5 + 1 + W.
                GeneratorUtils.GenerateHazard(HazardType.Wall, slideSpace + i * (wallSpace + wallSize), slideSpace + i * (wallSpace + wallSize) + wallSize, hp);
            }
            // now add wall pattern bonuses
            for (int i = 1; i < wallCount; i++)
            {
                // Each of these bonuses fills the gap that ends where wall i starts; when
                // wallSpace is 0 its start and end are equal.
                GeneratorUtils.GenerateBonus(BonusType.LowBonus, slideSpace + i * (wallSpace + wallSize) - wallSpace, slideSpace + i * (wallSpace + wallSize), hp);
            }
            // now add slide-stop pattern
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, slideSpace + wallCount * wallSize + (wallCount - 1) * wallSpace, 2 * slideSpace + wallCount * wallSize + (wallCount - 1) * wallSpace, hp);
            // The Hard key must already be in the dictionary, or the indexer throws
            // KeyNotFoundException.
            destination[HazardPatternType.Hard].Add(hp);
        }
    }
}

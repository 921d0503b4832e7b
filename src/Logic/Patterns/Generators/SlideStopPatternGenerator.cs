using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Patterns.Generators
{
    /// <summary>
    /// Hard pattern available from level 4: a high hazard over a low bonus run, then a floating log
    /// with a high bonus above it, then a low bonus run-out.
    /// </summary>
    class SlideStopPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel
        {
            get { return 4; }
        }

        public int MaxLevel
        {
            get { return Int32.MaxValue; }
        }

        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            // A is the run-up and run-out length, B the HighWood length, C the gap after it and D
            // the log length. At level 5 they are 5, 2, 3 and 3, for a width of 18.
            int A = 4 + (int)(level - 1) / 4;
            int B = 1 + (int)(level - 1) / 4;
            int C = 1 + (int)(level - 1) / 2;
            int D = 1 + (int)(level - 1) / 2;

            HazardPattern hp = Pool<HazardPattern>.Fetch();
            hp.setSize(A + A + B + C + D, 4);

            // The low bonus covers the run-up, the HighWood and the gap, so it continues under the
            // high hazard.
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, 0, A + B + C, hp);
            GeneratorUtils.GenerateHazard(HazardType.HighWood, A, A + B, hp);
            GeneratorUtils.GenerateBonus(BonusType.HighBonus, A + B + C, A + B + C + D, hp);
            GeneratorUtils.GenerateHazard(HazardType.FloatingLog, A + B + C, A + B + C + D, hp);
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, A + B + C + D, A + A + B + C + D, hp);

            destination[HazardPatternType.Hard].Add(hp);
        }
    }
}

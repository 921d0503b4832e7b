/*
 * Produces bonus-only rest patterns for every level from 1 upward. Generate adds plain patterns
 * for zero to two jumps and mixed patterns for one or two jumps. Each pattern is a run of lower
 * bonuses with jump segments inserted, and a pattern is created for every combination of high and
 * low placement across its jumps. Patterns are fetched from a pool and handed to the destination
 * list.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class SimpleBonusPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel { get { return 1; } }
        /// <summary>
        /// Together with MinLevel, this makes the generator apply from level 1 with no upper bound.
        /// </summary>
        public int MaxLevel { get { return int.MaxValue; } }

        public void Generate(
            uint level,
            Dictionary<HazardPatternType, List<HazardPattern>> destination
            )
        {
            // Plain patterns get a weight of 4 minus the jump count, so 4, 3 and 2. Both loops
            // index the Rest list, which must already exist in the dictionary.
            for (int i = 0; i <= 2; i++)
            {
                GeneratePattern(level, i, 4 - i, false, destination[HazardPatternType.Rest]);
            }
            for (int i = 1; i <= 2; i++)
            {
                GeneratePattern(level, i, 2 - i, true, destination[HazardPatternType.Rest]);
            }
        }

        private void GeneratePattern(
            uint level,
            int jumpCount,
            int weight,
            bool mix,
            List<HazardPattern> destination
            )
        {
            // Distances grow with the level; for example, level 1 gives an initial distance of 4,
            // a jump length of 1 and a checkpoint distance of 4, while level 9 gives 6, 5 and 6.
            int initialDistance = 4 + (int)(level - 1) / 4;
            int jumpLength = 1 + (int)(level - 1) / 2;
            int checkpointDistance = 4 + (int)(level - 1) / 4;

            // There are 2^jumpCount × 2 variants. Bit 0 of l picks special or normal bonuses, and
            // bit j+1 picks the placement for jump j; for example, two jumps give 8 variants.
            for (int t = (int)Math.Pow(2, jumpCount) * 2, l = 0; l < t; l++)
            {
                bool high = l % 2 == 0;

                // Mixed patterns keep only the even, special variants, which halves the count.
                if (mix && !high) { continue; }

                // For example, level 1 with two jumps gives a size of 2×4 + 2×1 + 4×1 = 14.
                int size = 2 * initialDistance + jumpCount * jumpLength + checkpointDistance * Math.Max(0, jumpCount - 1);
                BonusType higherBonus = high ? BonusType.HighSpecialBonus : BonusType.HighBonus;
                BonusType lowerBonus = high ? BonusType.LowSpecialBonus : BonusType.LowBonus;

                HazardPattern p = Pool<HazardPattern>.Fetch();
                // Normal-bonus variants get twice the weight of special ones.
                p.setSize(size, weight * (high ? 1 : 2));

                // A lead-in of lower bonuses fills the first initialDistance units.
                GeneratorUtils.GenerateBonus(lowerBonus, 0, initialDistance, p);

                int start = initialDistance;
                for (int j = 0; j < jumpCount; start += jumpLength, j++)
                {
                    if (j > 0)
                    {
                        // Every jump after the first is preceded by a checkpoint run of lower
                        // bonuses.
                        GeneratorUtils.GenerateBonus(lowerBonus, start, start + checkpointDistance, p);
                        start += checkpointDistance;
                    }

                    // For example, l = 4 gives 0 (higher) for jump 0 and 1 (lower) for jump 1,
                    // while l = 6 gives 1 for both.
                    int config = (l / (int)(Math.Pow(2, j + 1))) % 2;
                    switch (config)
                    {
                        case 0:
                            GeneratorUtils.GenerateBonus(higherBonus, start, start + jumpLength, p);
                            if (mix)
                            {
                                // Mixed patterns fill the other lane of the same segment with
                                // normal bonuses, so both heights hold bonuses.
                                GeneratorUtils.GenerateBonus(BonusType.LowBonus, start, start + jumpLength, p);
                            }
                            break;
                        case 1:
                            GeneratorUtils.GenerateBonus(lowerBonus, start, start + jumpLength, p);
                            if (mix)
                            {
                                GeneratorUtils.GenerateBonus(BonusType.HighBonus, start, start + jumpLength, p);
                            }
                            break;
                    }
                }

                // After the last jump, start equals size minus initialDistance, so the tail
                // mirrors the lead-in length.
                GeneratorUtils.GenerateBonus(lowerBonus, start, size, p);

                destination.Add(p);
            }
        }
    }
}

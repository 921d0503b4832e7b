/*
 * Builds hazard patterns for level 4 and up. It adds two- and three-hazard patterns to the Medium
 * list and one- and two-hazard patterns to the Easy list. For each hazard count, GeneratePattern
 * reads a counter in base 3 to produce every mix of HighWood, FloatingLog and Wall. It takes each
 * pattern from Pool<HazardPattern> and either adds it to the list or clears it and returns it to
 * the pool.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class AdvancedPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel { get { return 4; } }
        public int MaxLevel { get { return int.MaxValue; } }

        /// <summary>
        /// Weight is 4 minus the hazard count for Medium (2 for two hazards, 1 for three) and 3
        /// minus it for Easy (2 for one, 1 for two); only the Easy calls pass easy = true.
        /// </summary>
        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            for (int hazardCount = 2; hazardCount <= 3; ++hazardCount)
                GeneratePattern(level, hazardCount, 4 - hazardCount, destination[HazardPatternType.Medium], false);

            for (int hazardCount = 1; hazardCount <= 2; ++hazardCount)
                GeneratePattern(level, hazardCount, 3 - hazardCount, destination[HazardPatternType.Easy], true);
        }

        void GeneratePattern(uint level, int hazardCount, int weight, List<HazardPattern> destination, bool easy)
        {
            // Spacing grows with level through integer division. At level 4 the start gap is 4 +
            // 3/4 = 4, each hazard span is 1 + 3/2 = 2 and each gap between hazards is 4. Two
            // hazards therefore need 2*4 + 2*2 + 4 = 16 cells.
            int startSpace = 4 + (int)(level - 1) / 4;
            int safeSpace = 1 + (int)(level - 1) / 2;
            int spaceBetweenHazards = 4 + (int)(level - 1) / 4;
            
            for (int i = 0; i < (int)Math.Pow(3, hazardCount); ++i)
            {
                int totalSpace = 2 * startSpace + hazardCount * safeSpace + (spaceBetweenHazards * (hazardCount - 1));
                BonusType highBonus = BonusType.HighBonus;
                BonusType lowBonus = BonusType.LowBonus;

                HazardPattern pattern = Pool<HazardPattern>.Fetch();
                pattern.setSize(totalSpace, weight);
                GeneratorUtils.GenerateBonus(lowBonus, 0, startSpace, pattern);

                int currentSpace = startSpace;
                bool canBeDiscarded = false;
                for (int hazard = 0; hazard < hazardCount; currentSpace += safeSpace, ++hazard )
                {
                    if (hazard > 0)
                    {
                        GeneratorUtils.GenerateBonus(lowBonus, currentSpace, currentSpace + spaceBetweenHazards, pattern);
                        currentSpace += spaceBetweenHazards;
                    }

                    // Digit number hazard of i in base 3 picks the type. For i = 5 with two
                    // hazards, hazard 0 gets 5 % 3 = 2 (Wall) and hazard 1 gets (5 / 3) % 3 = 1
                    // (FloatingLog).
                    int mod = (int)(i / Math.Pow(3, hazard)) % 3;
                    switch (mod)
                    {
                        case 0:
                        {
                            if (level < 2)
                                canBeDiscarded = true;
                            GeneratorUtils.GenerateBonus(lowBonus, currentSpace, currentSpace + safeSpace, pattern);
                            // Easy patterns put the hazard over only safeSpace / 2 cells, rounded
                            // down, while the bonus covers the whole span.
                            GeneratorUtils.GenerateHazard(HazardType.HighWood, currentSpace, currentSpace + (easy ? safeSpace / 2 : safeSpace), pattern);
                        }
                            break;
                        case 1:
                        {
                            GeneratorUtils.GenerateBonus(highBonus, currentSpace, currentSpace + safeSpace, pattern);
                            GeneratorUtils.GenerateHazard(HazardType.FloatingLog, currentSpace, currentSpace + (easy ? safeSpace / 2 : safeSpace), pattern);
                        }
                            break;

                        case 2:
                        {
                            if (level < 3)
                                canBeDiscarded = true;

                            // Wall width rises every four levels counted from level 3: it is 1 at
                            // levels 4 to 6, 2 at levels 7 to 10 and 3 from level 11.
                            int wallWidth = 1 + (int)(level - 3) / 4;
                            
                            GeneratorUtils.GenerateHazard(HazardType.Wall, currentSpace, currentSpace + safeSpace, pattern, wallWidth);
                        }
                            break;
                    }
                }

                // This is set only for HighWood below level 2 or Wall below level 3. Such a
                // pattern is emptied and pooled instead of being added.
                if (canBeDiscarded)
                {
                    pattern.Clear();
                    Pool<HazardPattern>.Insert(pattern);
                }
                else
                {
                    // The trailing low bonus runs from the end of the last hazard to totalSpace,
                    // which is exactly startSpace cells.
                    GeneratorUtils.GenerateBonus(lowBonus, currentSpace, totalSpace, pattern);
                    destination.Add(pattern);
                }
            }
        }
    }
}

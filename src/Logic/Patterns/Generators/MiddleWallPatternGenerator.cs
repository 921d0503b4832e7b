/*
 * Adds Hard patterns for level 6 and up, with one hazard (weight 2) or two (weight 1). The bits of
 * a counter pick each hazard's type: either HighWood under a low bonus or FloatingLog under a high
 * bonus. The first hazard span is split around a one-cell Wall, while later hazards fill their
 * whole span. Spacing uses the same start gap, hazard span and between-hazard gap formulas as the
 * other generators here, and every pooled pattern is added to the list.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns.Generators
{
    class MiddleWallPatternGenerator : HazardPatternGenerator
    {
        public int MinLevel { get { return 6; } }
        public int MaxLevel { get { return int.MaxValue; } }

        public void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination)
        {
            for (int hazardCount = 1; hazardCount <= 2; ++hazardCount)
                GeneratePattern(level, hazardCount, 3 - hazardCount, destination[HazardPatternType.Hard]);
        }

        void GeneratePattern(uint level, int hazardCount, int weight, List<HazardPattern> destination)
        {
            int startSpace = 4 + (int)(level - 1) / 4;
            int safeSpace = 1 + (int)(level - 1) / 2;
            // hazardSpace is the span minus the wall cell. At level 6, safeSpace is 1 + 5/2 = 3,
            // so hazardSpace is 2 and hazardSpace / 2 is 1.
            int hazardSpace = safeSpace - 1;
            int spaceBetweenHazards = 4 + (int)(level - 1) / 4;

            // Makes 2^hazardCount variations: 2 for one hazard, 4 for two.
            for (int i = 0; i < (int)Math.Pow(2, hazardCount); ++i)
            {
                // At level 6 with two hazards this is 2*5 + 2*3 + 5*1 = 21 cells.
                int totalSpace = 2 * startSpace + hazardCount * safeSpace + (spaceBetweenHazards * (hazardCount - 1));
                BonusType highBonus = BonusType.HighBonus;
                BonusType lowBonus = BonusType.LowBonus;

                HazardPattern pattern = Pool<HazardPattern>.Fetch();
                pattern.setSize(totalSpace, weight);
                GeneratorUtils.GenerateBonus(lowBonus, 0, startSpace, pattern);

                int currentSpace = startSpace;
                for (int hazard = 0; hazard < hazardCount; currentSpace += safeSpace, ++hazard)
                {
                    if(hazard > 0)
                    {
                        GeneratorUtils.GenerateBonus(lowBonus, currentSpace, currentSpace + spaceBetweenHazards, pattern);
                        currentSpace += spaceBetweenHazards;
                    }
                    // Bit number hazard of i chooses the type. For i = 2 with two hazards, hazard
                    // 0 reads 0 (HighWood) and hazard 1 reads 1 (FloatingLog).
                    int mod = (int)(i / Math.Pow(2, hazard)) % 2;
                    switch (mod)
                    {
                        case 0:
                        {
                            // Only the first hazard is split. At level 6, HighWood covers 5 to 6,
                            // the Wall covers 6 to 7 and HighWood covers 7 to 8 again. The bonus
                            // runs skip the wall cell.
                            if (hazard == 0)
                            {
                                GeneratorUtils.GenerateBonus(lowBonus, currentSpace, currentSpace + hazardSpace / 2, pattern);
                                GeneratorUtils.GenerateBonus(lowBonus, currentSpace + hazardSpace / 2 + 1, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.HighWood, currentSpace, currentSpace + hazardSpace / 2, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.HighWood, currentSpace + hazardSpace / 2 + 1, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.Wall, currentSpace + hazardSpace / 2, currentSpace + hazardSpace / 2 + 1, pattern, 1);
                            }
                            else
                            {
                                // Hazards after the first have no wall and cover the whole safe
                                // span under a single bonus run.
                                GeneratorUtils.GenerateBonus(lowBonus, currentSpace, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.HighWood, currentSpace, currentSpace + safeSpace, pattern);
                            }
                        }
                            break;
                        case 1:
                        {
                            if (hazard == 0)
                            {
                                GeneratorUtils.GenerateBonus(highBonus, currentSpace, currentSpace + hazardSpace / 2, pattern);
                                GeneratorUtils.GenerateBonus(highBonus, currentSpace + hazardSpace / 2 + 1, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.FloatingLog, currentSpace, currentSpace + hazardSpace / 2, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.FloatingLog, currentSpace + hazardSpace / 2 + 1, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.Wall, currentSpace + hazardSpace / 2, currentSpace + hazardSpace / 2 + 1, pattern, 1);
                            }
                            else
                            {
                                GeneratorUtils.GenerateBonus(highBonus, currentSpace, currentSpace + safeSpace, pattern);
                                GeneratorUtils.GenerateHazard(HazardType.FloatingLog, currentSpace, currentSpace + safeSpace, pattern);
                            }
                        }
                            break;
                    }
                }

                // No variation is discarded, so each fetched pattern gets its trailing low bonus
                // of startSpace cells and is added.
                GeneratorUtils.GenerateBonus(lowBonus, currentSpace, totalSpace, pattern);
                destination.Add(pattern);
            }
        }
    }
}

/*
 * Builds one hard pattern made of a run-up, a HighWood, a gap, a floating log and a run-out, each
 * of which grows with the level. The stretches are laid out left to right from 0, so each one
 * starts where the previous one ends. The pattern is added to the Hard list of the destination.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Patterns.Generators
{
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
            // startSpace is the run-up and run-out length, then come the HighWood, the gap after it
            // and the log. At level 5 the four lengths are 5, 2, 3 and 3, for a width of 18.
            int startSpace = 4 + (int)(level - 1) / 4;
            int woodLength = 1 + (int)(level - 1) / 4;
            int gapLength = 1 + (int)(level - 1) / 2;
            int logLength = 1 + (int)(level - 1) / 2;

            HazardPattern hp = Pool<HazardPattern>.Fetch();
            // The width counts the run-up and the run-out separately; at level 4 (MinLevel) it is
            // 4 + 4 + 1 + 2 + 2 = 13. The weight is 4.
            hp.setSize(startSpace + startSpace + woodLength + gapLength + logLength, 4);

            // One low bonus spans the run-up, the wood and the gap, so it also lies under the
            // HighWood; at level 4 it covers 0 to 7.
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, 0, startSpace + woodLength + gapLength, hp);
            GeneratorUtils.GenerateHazard(HazardType.HighWood, startSpace, startSpace + woodLength, hp);
            // The high bonus has exactly the log's span, which at level 4 is 7 to 9.
            GeneratorUtils.GenerateBonus(BonusType.HighBonus, startSpace + woodLength + gapLength, startSpace + woodLength + gapLength + logLength, hp);
            GeneratorUtils.GenerateHazard(HazardType.FloatingLog, startSpace + woodLength + gapLength, startSpace + woodLength + gapLength + logLength, hp);
            // The run-out bonus starts where the log ends and runs to the full width, which at
            // level 4 is 9 to 13.
            GeneratorUtils.GenerateBonus(BonusType.LowBonus, startSpace + woodLength + gapLength + logLength, startSpace + startSpace + woodLength + gapLength + logLength, hp);

            // The Hard key must already be present in the destination, or the indexer throws.
            destination[HazardPatternType.Hard].Add(hp);
        }
    }
}

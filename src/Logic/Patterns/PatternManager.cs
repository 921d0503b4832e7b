/*
 * Keeps the hazard patterns that are valid for the current level, grouped by difficulty type, and
 * hands out one at random. UpdatePatterns must run for a level before GetNextPattern, because the
 * lists start empty. It first recycles the previous patterns into Pool<HazardPattern>, then asks
 * each generator whose level range covers the level to refill the dictionary. GetNextPattern first
 * draws a type from a table that depends on level progress, then picks a pattern of that type in
 * proportion to its Weight.
 */
using System;
using System.Collections.Generic;
using AvatarNinja.Logic.Patterns.Generators;
using Barrage.GameUtils.Logic;
using Barrage.Global;

namespace AvatarNinja.Logic.Patterns
{
    static class PatternManager
    {
        private static List<HazardPatternGenerator> generators;
        private static Dictionary<HazardPatternType, List<HazardPattern>> patterns;

        static PatternManager()
        {
            generators = new List<HazardPatternGenerator>();
            patterns = new Dictionary<HazardPatternType, List<HazardPattern>>();

            // Sets the pool capacity to 100. The lists for all five types are created up front, so
            // generators and GetNextPattern can index any type without a missing-key error.
            Pool<HazardPattern>.SetCapacity(100);
            patterns.Add(HazardPatternType.PowerUp, new List<HazardPattern>());
            patterns.Add(HazardPatternType.Easy, new List<HazardPattern>());
            patterns.Add(HazardPatternType.Medium, new List<HazardPattern>());
            patterns.Add(HazardPatternType.Hard, new List<HazardPattern>());
            patterns.Add(HazardPatternType.Rest, new List<HazardPattern>());
            LoadGenerators();
        }

        public static void UpdatePatterns(uint currentLevel)
        {
            foreach (var value in patterns.Values)
            {
                foreach (var pat in value)
                {
                    // Each pattern is cleared and returned to the pool on every refresh. A pattern
                    // handed out earlier by GetNextPattern is one of these same objects, so it is
                    // cleared here too.
                    pat.Clear();
                    Pool<HazardPattern>.Insert(pat);
                }
                value.Clear();
            }

            foreach (var gen in generators)
                if (gen.MinLevel <= currentLevel && gen.MaxLevel >= currentLevel)
                    gen.Generate(currentLevel, patterns);
        }

        public static HazardPattern GetNextPattern(uint currentLevel, float levelProgress)
        {
            //Escolhe qual vai ser o próximo padrão
            HazardPatternType patternType = HazardPatternType.Rest;
            float percent = GameMath.Random.NextFloat();
            // For a uniform draw between 0 and 1, from a quarter of the level onward the odds are
            // Rest 30%, Easy 25%, Medium 25%, Hard 15% and PowerUp 5%. Before that point they are
            // Rest 50%, Easy 25%, Medium 15% and PowerUp 10%, and Hard cannot be chosen.
            if (levelProgress >= 0.25f)
            {
                if (percent < 0.3f)
                    patternType = HazardPatternType.Rest;
                else if (percent < 0.55f)
                    patternType = HazardPatternType.Easy;
                else if (percent < 0.8f)
                    patternType = HazardPatternType.Medium;
                else if (percent < 0.95f)
                    patternType = HazardPatternType.Hard;
                else
                    patternType = HazardPatternType.PowerUp;
            }
            else
            {
                if (percent < 0.5f)
                    patternType = HazardPatternType.Rest;
                else if (percent < 0.75f)
                    patternType = HazardPatternType.Easy;
                else if (percent < 0.9f)
                    patternType = HazardPatternType.Medium;
                else
                    patternType = HazardPatternType.PowerUp;
            }

            //Escolhe qualquer um com totalidade de peso
            List<HazardPattern> availablePatterns = patterns[patternType];
            // If the chosen type has no patterns, the Easy list is used instead.
            if (availablePatterns.Count == 0)
                availablePatterns = patterns[HazardPatternType.Easy];
            int possibilities = 0;
            foreach (var p in availablePatterns)
                possibilities += p.Weight;

            // Walks the running total of weights. For example, with weights 3 and 1 the total is
            // 4: draws 0 to 2 return the first pattern and a draw of 3 returns the second.
            int chosenPossibility = GameMath.Random.Next(possibilities);
            possibilities = 0;
            foreach (var pat in availablePatterns)
            {
                possibilities += pat.Weight;
                if (chosenPossibility < possibilities)
                    return pat;
            }
            // Reached when no running total exceeds the draw, as happens when the Easy list is
            // also empty.
            return null;
        }

        private static void LoadGenerators()
        {
            generators.Add(new SimpleBonusPatternGenerator());
            generators.Add(new SimpleLogPatternGenerator());
            generators.Add(new SimpleHighWoodPatternGenerator());
            generators.Add(new SimpleWallPatternGenerator());
            generators.Add(new AdvancedPatternGenerator());
            generators.Add(new PowerUpPatternGenerator());
            generators.Add(new SlideStopPatternGenerator());
            generators.Add(new MiddleWallPatternGenerator());
            generators.Add(new MegaWallPatternGenerator());
            generators.Add(new JumpTrapPatternGenerator());
        }
    }
}

/*
 * Fills a HazardPattern with evenly spaced bonuses or hazards across an interval. Each overload
 * counts how many slots of item size times (1 + spacing) fit between start and end, and adds one
 * item at the centre of each slot. The short overloads default the spacing to 1 for bonuses and 0
 * for hazards.
 */
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Logic.Patterns.Generators
{
    /// <summary>
    /// Multiples utilidades para generar patrones.
    /// </summary>
    static class GeneratorUtils
    {
        public static void GenerateBonus(BonusType bType, float start, float end, HazardPattern hp)
        {
            GenerateBonus(bType, start, end, hp, 1);
        }

        public static void GenerateBonus(BonusType bType, float start, float end, HazardPattern hp, int spacing)
        {
            float bonusSize = GameGlobals.BonusSize.X;
            // The count is truncated, so a leftover partial slot stays empty, and an empty or
            // reversed range adds nothing. With size 1 and spacing 1 over 0..5: 5 / 2 gives 2
            // items, at 1 and 3.
            int howMany = (int)((end - start) / (bonusSize * (1 + spacing)));
            for (int i = 0; i < howMany; i++)
            {
                hp.addBonus(bType, start + bonusSize * (i * (1 + spacing) + (1 + spacing) * .5f));
            }
        }

        public static void GenerateHazard(HazardType hType, float start, float end, HazardPattern hp)
        {
            GenerateHazard(hType, start, end, hp, 0);
        }

        public static void GenerateHazard(HazardType hType, float start, float end, HazardPattern hp, int spacing)
        {
            // The slot width depends on the hazard kind: walls, high hazards, and every other type
            // using the low hazard size.
            float hazardSize;
            switch (hType)
            {
                case HazardType.Wall:
                    hazardSize = GameGlobals.WallSize.X;
                    break;
                case HazardType.HighWood:
                    hazardSize = GameGlobals.HighHazardSize.X;
                    break;
                default:
                    hazardSize = GameGlobals.LowHazardSize.X;
                    break;
            }
            int howMany = (int)((end - start) / (hazardSize * (1 + spacing)));
            for (int i = 0; i < howMany; i++)
            {
                hp.addHazard(hType, start + hazardSize * (i * (1 + spacing) + (1 + spacing) * .5f));
            }
        }
    }
}

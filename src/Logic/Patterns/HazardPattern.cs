/*
 * Stores one pattern's layout as lists of positions keyed by hazard, bonus and power-up type,
 * together with a width and a weight. The add methods create a type's list on its first use and
 * append to it. Clear empties the lists but keeps them and their keys, so a pooled pattern reuses
 * its lists. Width and Weight keep their old values until setSize is called again.
 */
using System.Collections.Generic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic.Patterns
{
    class HazardPattern
    {
        /// <summary>
        /// Positions are kept in the order they are added, and duplicates are kept as well.
        /// </summary>
        private Dictionary<BonusType, List<float>> bonusPositions = new Dictionary<BonusType, List<float>>();
        private Dictionary<HazardType, List<float>> hazardPositions = new Dictionary<HazardType, List<float>>();
        private Dictionary<PowerUpType, List<float>> powerUpPositions = new Dictionary<PowerUpType, List<float>>();
        private int weight;
        private float width;

        public int Weight { get { return weight; } }
        public float Width { get { return width; } }

        public Dictionary<BonusType, List<float>> BonusPositions { get { return bonusPositions; } }
        public Dictionary<HazardType, List<float>> HazardPositions { get { return hazardPositions; } }
        public Dictionary<PowerUpType, List<float>> PowerUpPositions { get { return powerUpPositions; } }

        public void addHazard(HazardType hType, float position)
        {
            List<float> list;
            // Only the first add for a type creates its list and registers it; later adds append
            // to that same list.
            if (!hazardPositions.TryGetValue(hType, out list))
            {
                list = new List<float>();
                hazardPositions.Add(hType, list);
            }
            list.Add(position);
        }
        public void addBonus(BonusType bType, float position)
        {
            List<float> list;
            if (!bonusPositions.TryGetValue(bType, out list))
            {
                list = new List<float>();
                bonusPositions.Add(bType, list);
            }
            list.Add(position);
        }
        public void addPowerUp(PowerUpType pType, float position)
        {
            List<float> list;
            if (!powerUpPositions.TryGetValue(pType, out list))
            {
                list = new List<float>();
                powerUpPositions.Add(pType, list);
            }
            list.Add(position);
        }
        /// <summary>
        /// Both values are overwritten together, and a reused pattern keeps its previous ones until
        /// this is called.
        /// </summary>
        public void setSize(float width, int weight)
        {
            this.width = width;
            this.weight = weight;
        }
        /// <summary>
        /// Keys stay in each dictionary after Clear, so anything that walks the dictionaries can
        /// meet types whose lists are empty.
        /// </summary>
        public void Clear()
        {
            foreach (List<float> list in bonusPositions.Values)
                list.Clear();
            foreach (List<float> list in hazardPositions.Values)
                list.Clear();
            foreach (List<float> list in powerUpPositions.Values)
                list.Clear();
        }
    }
}

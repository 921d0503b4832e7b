/*
 * A pickup entity whose BonusType decides its height and its score. Init stores the type, then
 * places and registers the entity through ReusableEntity, at the given horizontal position and the
 * height of that type.
 */
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Entities
{
    class Bonus : ReusableEntity
    {
        private BonusType bonusType;

        public static bool IsBonusSpecial(BonusType bonusType)
        {
            return bonusType == BonusType.LowSpecialBonus || bonusType == BonusType.HighSpecialBonus;
        }

        public static float GetHeight(BonusType bonusType)
        {
            // Both High variants use HighBonusHeight; every other type uses LowBonusHeight.
            return bonusType == BonusType.HighBonus || bonusType == BonusType.HighSpecialBonus ? GameGlobals.HighBonusHeight : GameGlobals.LowBonusHeight;
        }

        public BonusType BonusType { get { return bonusType; } }
        public bool IsSpecial { get { return IsBonusSpecial(BonusType); } }

        public Bonus()
            :base(GameGlobals.BonusSize)
        {

        }

        public void Init(Stage stage, BonusType bonusType, float position)
        {
            this.bonusType = bonusType;
            Init(stage, new Vector2(position, GetHeight(bonusType)));
        }

        public uint BonusScore
        {
            get
            {
                // Special types, LowSpecialBonus and HighSpecialBonus, score SpecialBonus; the
                // rest score StandardBonus.
                return IsSpecial ? GameGlobals.SpecialBonus : GameGlobals.StandardBonus;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}

/*
 * Bonus kinds; the final Count member equals 4, the number of real kinds.
 */
namespace AvatarNinja.Logic.Entities
{
	enum BonusType
	{
		LowBonus,
		HighBonus,
		LowSpecialBonus,
		HighSpecialBonus,
		Count
	}
}

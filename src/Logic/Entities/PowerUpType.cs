/*
 * Power-up kinds; None is -1, so real kinds start at 0 and Count equals 6.
 */
namespace AvatarNinja.Logic.Entities
{
	enum PowerUpType
	{
		None = -1,
		ExtraScore,
		ExtraMultiplier,
		Invulnerability,
		PerfectRythm,
		Shield,
		RecoverConcentration,
		Count
	}
}

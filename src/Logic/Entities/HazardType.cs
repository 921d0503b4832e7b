/*
 * Hazard kinds; the final Count member equals 3, the number of real kinds.
 */
namespace AvatarNinja.Logic.Entities
{
	enum HazardType
	{
		FloatingLog,
		HighWood,
		Wall,
		Count
	}
}

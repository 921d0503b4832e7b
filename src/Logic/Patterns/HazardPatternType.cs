/*
 * Categories used as keys when grouping generated hazard patterns.
 */
namespace AvatarNinja.Logic.Patterns
{
	enum HazardPatternType
	{
		Easy,
		Medium,
		Hard,
		PowerUp,
		Rest
	}
}

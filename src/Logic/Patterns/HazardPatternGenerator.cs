/*
 * Contract for filling per-type lists of hazard patterns for a given level, within a declared
 * range of levels.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Patterns
{
	interface HazardPatternGenerator
	{
		int MinLevel { get; }
		int MaxLevel { get; }
		void Generate(uint level, Dictionary<HazardPatternType, List<HazardPattern>> destination);
	}
}

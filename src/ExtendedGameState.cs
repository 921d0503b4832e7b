/*
 * Integer section identifiers for the game's screens, used both as a section's Id and as the
 * target assigned to Engine.Game.NextGameSectionId.
 */
namespace AvatarNinja
{
	static class ExtendedGameState
	{
		public const int Playing = 5;
		public const int Loading = 6;
        public const int Settings = 8;
		public const int Extras = 9;
		public const int HowToPlay = 10;
		public const int OtherGames = 11;
        public const int HighScores = 13;
        public const int Credits = 14;
        public const int CustomizeCar = 15;
        public const int Awards = 16;
    }
}

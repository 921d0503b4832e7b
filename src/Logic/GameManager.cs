/*
 * Static holder for the current game configuration and the game data it sets up. SetConfig
 * replaces both, and Clear nulls both, so CurrentGame is null before the first SetConfig and after
 * Clear.
 */
using AvatarNinja.Logic.Patterns.Generators;

namespace AvatarNinja.Logic
{
    static class GameManager
    {
        static GameConfig currentConfig;
        public static GameConfig CurrentConfig
        {
            get
            {
                return currentConfig;
            }
        }

        static GameData currentGame;
        public static GameData CurrentGame
        {
            get
            {
                return currentGame;
            }
        }

        public static void SetConfig(GameConfig config)
        {
            currentConfig = config;
            // The config is stored before SetupGame runs, and its result replaces the previous
            // game data.
            currentGame = currentConfig.SetupGame();
        }

        public static void Clear()
        {
            currentConfig = null;
            currentGame = null;
        }
    }
}

/*
 * Stores the controller index of the player a game is set up for and builds a GameData from this
 * config. Ready is virtual and returns true in this base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarNinja.Logic
{
	class GameConfig
	{
        PlayerIndex index;
        public virtual bool Ready
        { get { return true; } }
        public PlayerIndex PlayerIndex
        {
            get { return index; }
        }

        public GameConfig(PlayerIndex player) { SetPlayer(player); }

        public GameData SetupGame()
        {
            return new GameData(this);
        }

        /// <summary>
        /// Sets the player for this config.
        /// </summary>
        public void SetPlayer(PlayerIndex index)
        {
            this.index = index;
        }
    }
}

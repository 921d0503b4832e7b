/*
 * Carries the player index that a stage is built for; the index is set by the constructor and can
 * only be read afterwards.
 */
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements;
using Barrage.GameUtils.Scores;
using Barrage.GUI.Controls.GroupControls;
using AvatarNinja.Logic.Entities;
using Barrage.Textures;
using AvatarNinja.Logic.Patterns;
using Barrage.GameUtils.Logic;
using Microsoft.Xna.Framework.GamerServices;
using Barrage.Language;
using AvatarNinja.Scores;

namespace AvatarNinja.Logic
{
    class StageParameters
    {
        private PlayerIndex playerIndex;
        public PlayerIndex PlayerIndex { get { return this.playerIndex; } }

        public StageParameters(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }
}

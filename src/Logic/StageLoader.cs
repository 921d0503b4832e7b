/*
 * Holds the parameters for the next stage in a static field and builds a stage from them, adding a
 * player character for the stored player index.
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
    static class StageLoader
    {
        private static StageParameters stageParameters;

        public static StageParameters StageParameters
        {
            set {stageParameters = value;}
            get { return stageParameters; }
        }

        /// <summary>
        /// StageParameters must be set beforehand, because its PlayerIndex is read here without a
        /// null check.
        /// </summary>
        public static Stage LoadStage()
        {
            Stage stage = new Stage();
            stage.AddPlayerCharacter(stageParameters.PlayerIndex);
            return stage;
        }
    }
}

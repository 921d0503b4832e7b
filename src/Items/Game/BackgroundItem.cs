/*
 * Draws a forest backdrop as a row of instanced meshes that moves along X with the player. The
 * constructor loads every mesh of the BgForest model with the Scenery shader, tints it white and
 * adds each mesh's own ambient map. Each DoUpdate then rebuilds that row around the player's
 * current X before the base update runs.
 */
using Barrage;
using Barrage.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements;
using Microsoft.Xna.Framework;
using Barrage.Textures;
using Barrage.Global;
using AvatarNinja.Logic;
using AvatarNinja.Scenes;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Items.Game
{
    class BackgroundItem : Item
    {
        /// <summary>
        /// Length of one backdrop tile along X. It is used both to step the row's start and to
        /// space the copies.
        /// </summary>
        private const float MESH_WIDTH = 22.5f;
        private Stage stage;

        public BackgroundItem(Stage stage)
        {
            this.stage = stage;

            var meshes =
                InstancedMesh.LoadMeshes("BgForest/BgForest", Barrage.Shaders.ShaderManager.Shaders["Scenery"]);

            foreach (var mesh in meshes)
            {
                mesh.FirstMaterial.Diffuse = Color.White;
                mesh.FirstMaterial.Textures.Add(
                    Barrage.Textures.TextureManager.LoadTexture("Models/BgForest/" + mesh.ModelMesh.Name + "_AmbientMap", true));
                addMesh(mesh);
            }
        }

        protected override void DoUpdate()
        {
            // The row begins 10 units behind the player, so part of the backdrop is always behind
            // the character.
            float start = stage.PlayerCharacter.Position.X - 10;
            // The offset start goes through GameMath.Div with MESH_WIDTH and is multiplied back by
            // it before any tile is placed from it.
            start = GameMath.Div(start, MESH_WIDTH)*MESH_WIDTH;

            foreach (InstancedMesh instanceMesh in meshes)
            {
                // Instances are dropped and added again on every update so the row tracks the
                // player. UpdateData runs only after all four are in place.
                instanceMesh.ClearInstances();
                // Four tiles of 22.5 cover 90 units along X from start, all at Z -10.
                for (int i = 0; i < 4; i++)
                {
                    instanceMesh.AddInstance(Matrix.CreateTranslation(new Vector3(start + i * MESH_WIDTH, 0, -10)), true);
                }
                instanceMesh.UpdateData();
            }

            base.DoUpdate();
        }
    }
}

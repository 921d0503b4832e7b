/*
 * Keeps a water mesh level with the ground by moving it under the player's X and Z each frame,
 * while its height stays at 0. The Texture setter replaces the mesh's first material texture.
 */
using AvatarNinja.Logic;
using Barrage;
using AvatarNinja.Meshes;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarNinja.Items.Game
{
    class WaterItem : Item
    {
        private Stage stage;

        private WaterMesh mesh;

        public Texture2D Texture
        {
            set
            {
                mesh.FirstMaterial.Texture = value;
            }
        }

        public WaterItem(Stage stage)
            : base()
        {
            mesh = new WaterMesh();
            this.stage = stage;

            addMesh(mesh);
        }

        protected override void DoUpdate()
        {
            // The water quad has a fixed size, so following the player keeps it under the view.
            motion.Translation = new Microsoft.Xna.Framework.Vector3(stage.PlayerCharacter.WorldPosition.X, 0, stage.PlayerCharacter.WorldPosition.Z);

            base.DoUpdate();
        }
    }
}

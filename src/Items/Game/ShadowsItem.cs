/*
 * Draws blob shadows through a single instanced mesh that is rebuilt on every update. Instances
 * are cleared, then one is added for each unreleased hazard, bonus and power-up, plus one for the
 * player. The data is uploaded afterwards. Every shadow sits at the origin on Y and Z, under its
 * object's X position.
 */
using Barrage;
using Barrage.Items._2D;
using Barrage.Meshes;
using Barrage.Shaders;
using Microsoft.Xna.Framework;
using AvatarNinja.Logic;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Items.Game
{
    class ShadowsItem : Barrage.Item
    {
        Stage stage;

        InstancedMesh shadowMesh;

        public ShadowsItem(Stage stage)
        {
            this.stage = stage;

            shadowMesh = new InstancedMesh("blobShadow");
            shadowMesh.Shader = ShaderManager.Shaders["Shadow"];
            this.addMesh(shadowMesh);
        }

        protected override void DoUpdate()
        {
            // Clearing first means that released or removed objects lose their shadow on the next
            // update.
            shadowMesh.ClearInstances();

            foreach (Hazard hazard in stage.Hazards)
            {
                if (!hazard.Released)
                {
                    // The shadow is scaled on X and Z to 95% of the object's width, so a width of
                    // 2 gives 1.9.
                    shadowMesh.AddInstance(
                        Matrix.CreateScale(hazard.Size.X * 0.95f, 1, hazard.Size.X * 0.95f) *
                        Matrix.CreateTranslation(new Vector3(hazard.Position.X, 0, 0)), true);
                }
            }

            foreach (Bonus bonus in stage.Bonuses)
            {
                if (!bonus.Released)
                {
                    shadowMesh.AddInstance(
                        Matrix.CreateScale(bonus.Size.X * 0.95f, 1, bonus.Size.X * 0.95f) *
                        Matrix.CreateTranslation(new Vector3(bonus.Position.X, 0, 0)), true);
                }
            }

            foreach (PowerUp powerUp in stage.PowerUps)
            {
                if (!powerUp.Released)
                {
                    shadowMesh.AddInstance(
                        Matrix.CreateScale(powerUp.Size.X * 0.95f, 1, powerUp.Size.X * 0.95f) *
                        Matrix.CreateTranslation(new Vector3(powerUp.Position.X, 0, 0)), true);
                }
            }

            PlayerCharacter player = stage.PlayerCharacter;
            // The player's shadow is added unconditionally and is slightly wider, at 105% of the
            // player's width.
            shadowMesh.AddInstance(
                Matrix.CreateScale(player.Size.X * 1.05f, 1, player.Size.X * 1.05f) *
                Matrix.CreateTranslation(new Vector3(player.Position.X, 0, 0)), true);
            // The instance data is uploaded once, after all instances for this update have been
            // added.
            shadowMesh.UpdateData();

            base.DoUpdate();
        }
    }
}

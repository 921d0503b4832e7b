/*
 * Chase camera that trails the player from behind and above. Its height follows the player's
 * height smoothly, and its view target shakes for 500 ticks after a crash. The projection is set
 * once at construction; DoUpdate rebuilds the view matrix on every update from the stage's player.
 */
using System;

using Microsoft.Xna.Framework;
using Barrage.Elements;
using Barrage.Meshes.Text;
using Barrage.Global;

namespace AvatarNinja.Items.Game
{
    class GameCamera : Barrage.Elements.Camera
    {
        private Logic.Stage stage;
        private Vector3 position;
        private float targetHeight;

        public void SetViewportSize(float aspectRatio)
        {
            // A field of view of π/6 (30°). The aspect ratio is floored at 1.5, so narrow
            // viewports still get at least a 1.5:1 projection.
            float fov = MathHelper.PiOver2 / 3f;
            this.projection = Matrix.CreatePerspectiveFieldOfView(fov, Math.Max(aspectRatio, 1.5f), 0.1f, 10000f);
        }

        public GameCamera(Logic.Stage stage)
        {
            this.stage = stage;
            SetViewportSize(Engine.AspectRatio);
        }

        public override Vector3 Position
        {
            get
            {
                return position;
            }
        }

        protected override void DoUpdate()
        {
            Vector3 playerPosition = stage.PlayerCharacter.WorldPosition;
            // The damped height keeps the camera from snapping on jumps and ducks. X and Z are
            // tracked exactly.
            targetHeight = GameMath.Damping(targetHeight, playerPosition.Y, 0.9f);

            playerPosition = playerPosition * new Vector3(1f, 0f, 1f) + new Vector3(4.25f, targetHeight +0.5f, -5f);
            
            position = playerPosition + new Vector3(0, 4f, 20f);

            if (stage.IsInPlayableState)
            {
                // Shake amplitude decays linearly. For example, a crash at 1000 seen at 1200 gives
                // timeSpan 300, so the jitter is 0.5 × 0.6 = 0.3. Only the look target shakes; the
                // eye position stays steady.
                long timeSpan = stage.PlayerCharacter.LastCrash + 500 - this.stage.Timer.TotalTime;
                if (timeSpan > 0)
                    playerPosition += GameMath.RandomVector3() * 0.5f * (timeSpan / 500f);
            }

            motion.Matrix = Matrix.CreateLookAt(position, playerPosition, Vector3.Up);
            
            base.DoUpdate();
        }
    }
}

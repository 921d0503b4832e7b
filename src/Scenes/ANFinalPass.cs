/*
 * Draws the given texture full screen through the "ANFinal" post-process shader as the final 2D
 * pass. It feeds the shader two floats: a crash flash that fades out and a smoothed danger
 * warning. Without a stage both floats stay at 0.
 */
using Barrage.GameUtils.Template;
using Barrage.Global.Vertex;
using Barrage.Meshes;
using Barrage.Render;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AvatarNinja.Logic;
using Barrage;
using Barrage.Scenes;
using Barrage.Global;

namespace AvatarNinja.Scenes
{
    class ANFinalPass : RenderPass2D
    {
        private PostprocessScene ppScene;
        private Stage stage;
        private float warn;

        public Color Color
        {
            set
            {
                ppScene.PostProcess.Diffuse = value;
            }
        }

        public ANFinalPass(Texture2D texture) : this(texture, null)
        {
        }

        public ANFinalPass(Texture2D texture, Stage stage) : base(false)
        {
            this.stage = stage;
            ppScene = new PostprocessScene(texture, Barrage.Shaders.ShaderManager.Shaders["ANFinal"]);

            // Two float slots are reserved: [0] for the crash effect and [1] for the danger
            // warning. Render overwrites them each frame.
            ppScene.PostProcess.Material.FloatParameters.Add(0);
            ppScene.PostProcess.Material.FloatParameters.Add(0);

            addSource(ppScene);

            // The pass draws over what is already there, so nothing is cleared and depth culling
            // is off.
            MustClearColor = false;
            MustClearDepth = false;
            ZCull = false;
        }

        public override void Render()
        {
            if (stage != null)
            {
                float par = 0;

                // Time left in a 500-unit window after the last crash. For a crash 100 units ago,
                // diff is 400 and the fraction passed to Interpolate is 0.8; once the window ends,
                // par stays 0.
                long diff = stage.PlayerCharacter.LastCrash + 500 - stage.Timer.TotalTime;
                if (diff > 0)
                {
                    par = GameMath.Interpolate(0, 1, diff / 500f);
                }

                if (!stage.IsInPlayableState)
                {
                    par = 0;
                }

                ppScene.PostProcess.Material.FloatParameters[0] = par;

                // Moves the warning value toward 1 while the player is in danger and toward 0
                // otherwise, stepped by the last frame interval, so it ramps instead of jumping.
                warn = GameMath.Damping(warn, stage.PlayerCharacter.IsInDanger ? 1 : 0, 0.1f, Timer.DefaultTimer.LastIntervalSeconds);

                ppScene.PostProcess.Material.FloatParameters[1] = warn;
            }

            base.Render();
        }
    }
}

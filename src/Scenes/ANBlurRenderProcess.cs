/*
 * Renders added scenes into an intermediate pass, then draws that pass's texture through the
 * ANBlur shader onto the final pass. Each frame it writes the blur and desaturation amounts from
 * its properties into the shader's float parameters before rendering.
 */
using Barrage;
using Barrage.Render;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Microsoft.Xna.Framework;
using Barrage.Shaders;
using Barrage.Scenes;

namespace AvatarNinja.Scenes
{
    class ANBlurRenderProcess : RenderProcess
    {
        Barrage.Render.RenderPass2D scenePass;
        PostprocessScene ppScene;

        public float Blur { get { return blurAmount; } set { blurAmount = value; } }
        float blurAmount = 0.0075f;

        public float Desaturate { get { return desaturate; } set { desaturate = value; } }
        float desaturate = 100;

        public ANBlurRenderProcess(Barrage.Render.RenderPass2D firstPass)
        {
            initTargets(firstPass);
        }

        void initTargets(Barrage.Render.RenderPass2D firstPass)
        {
            this.scenePass = firstPass;
            // scenePass must be stored and registered before the post-process scene is built,
            // because its render target texture is the shader's input.
            this.addIntermediatePass(scenePass);

            // First the scene we want to process.
            this.ppScene = new PostprocessScene(
                scenePass.RenderTarget.GetTexture(),
                Barrage.Shaders.ShaderManager.Shaders["ANBlur"]
            );

            this.ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(0.0f); // Blur
            this.ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(25.0f); // Desaturate
            // The third parameter is set once here and is not changed in Render.
            this.ppScene.PostProcess.Mesh.FirstMaterial.FloatParameters.Add(0.5f);

            // We add the postprocess scene to the final pass
            this.finalRenderPass.addSource(this.ppScene);
            // The final pass neither clears colour or depth nor depth-culls, so the shader output
            // is drawn over what the target already holds.
            this.finalRenderPass.MustClearColor = false;
            this.finalRenderPass.MustClearDepth = false;
            this.finalRenderPass.ZCull = false;
        }

        /// <summary>
        /// Sources are rendered through the scene pass so they get post-processed.
        /// </summary>
        public override void addSource(Barrage.Scene scene)
        {
            this.scenePass.addSource(scene);
        }

        public override void Render()
        {
            this.finalRenderPass.Enabled = true;

            // Slot 0 receives the blur and slot 1 the desaturation, as labelled where the
            // parameters are added. Writing them every frame lets the properties change at any
            // time.
            this.ppScene.PostProcess.Material.FloatParameters[0] = this.blurAmount;
            this.ppScene.PostProcess.Material.FloatParameters[1] = this.desaturate;
            base.Render();
        }
    }
}

// Stand-in for the engine's render chain (namespaces Barrage.Render, .Render.Passes,
// .GameUtils.Render, .Scenes): render processes run their passes and passes render their scenes,
// so every Render override of the game runs, but there is no GPU and nothing is drawn.
using System.Collections.Generic;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Meshes;
using Barrage.Shaders;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage.Render
{
    /// <summary>A scene rendered through another camera than its own.</summary>
    public class SceneRenderData
    {
        public SceneRenderData(Scene scene, Camera camera)
        {
            Scene = scene;
            Camera = camera;
        }

        public Scene Scene { get; }
        public Camera Camera { get; }
    }

    public class RenderPass2D
    {
        readonly List<SceneRenderData> sources = new List<SceneRenderData>();

        public RenderPass2D(bool createRenderTarget)
        {
            if (createRenderTarget)
                RenderTarget = CreateRenderTarget();
        }

        public RenderPass2D(Vector2 size) : this(true)
        {
        }

        public static RenderTarget2D CreateRenderTarget(Vector2 size)
        {
            return new RenderTarget2D();
        }

        public static RenderTarget2D CreateRenderTarget()
        {
            return new RenderTarget2D();
        }

        public RenderTarget2D RenderTarget { get; private set; }
        public Color BackgroundColor { get; set; }
        public bool MustClearColor { get; set; } = true;
        public bool MustClearDepth { get; set; } = true;
        public bool ZCull { get; set; } = true;
        public bool Enabled { get; set; } = true;

        public void SetRenderTarget(RenderTarget2D target, bool clear)
        {
            RenderTarget = target;
        }

        public void addSource(Scene scene)
        {
            sources.Add(new SceneRenderData(scene, null));
        }

        public void addSource(SceneRenderData source)
        {
            sources.Add(source);
        }

        public void Clear()
        {
            sources.Clear();
        }

        public virtual void Render()
        {
            if (!Enabled)
                return;
            foreach (SceneRenderData source in sources)
            {
                Camera own = source.Scene.Camera;
                if (source.Camera != null)
                    source.Scene.Camera = source.Camera;
                source.Scene.Render();
                source.Scene.Camera = own;
            }
        }
    }

    public class RenderProcess
    {
        readonly List<RenderPass2D> intermediatePasses = new List<RenderPass2D>();
        protected RenderPass2D finalRenderPass;

        public RenderProcess() : this(new RenderPass2D(false))
        {
        }

        public RenderProcess(RenderPass2D finalPass)
        {
            finalRenderPass = finalPass;
        }

        public RenderPass2D FinalRenderPass { get { return finalRenderPass; } }
        public RenderTarget2D RenderTarget { get { return finalRenderPass.RenderTarget; } }

        public void SetRenderTarget(RenderTarget2D target, bool clear)
        {
            finalRenderPass.SetRenderTarget(target, clear);
        }

        public void addIntermediatePass(RenderPass2D pass)
        {
            intermediatePasses.Add(pass);
        }

        public virtual void addSource(Scene scene)
        {
            finalRenderPass.addSource(scene);
        }

        public virtual void Render()
        {
            foreach (RenderPass2D pass in intermediatePasses)
                pass.Render();
            finalRenderPass.Render();
        }
    }
}

namespace Barrage.Render.Passes
{
    public class AntialiasRenderPass : Barrage.Render.RenderPass2D
    {
        public AntialiasRenderPass(Vector2 size, MultiSampleType samples) : base(size)
        {
        }
    }
}

namespace Barrage.GameUtils.Render
{
    public class BloomRenderProcess : Barrage.Render.RenderProcess
    {
        public BloomRenderProcess(Texture2D source)
        {
        }

        public float BloomMultiplier { get; set; } = 1;

        public void SetSource(Texture2D source)
        {
        }
    }
}

namespace Barrage.Scenes
{
    public class Scene2D : Scene
    {
        public Scene2D()
        {
            Camera = new Camera2D();
        }
    }

    /// <summary>A full-screen quad showing a texture through a shader.</summary>
    public class PostProcess : Item
    {
        public PostProcess(Texture texture, Shader shader) : base(new Sized2DRectangleMesh(new Vector2(Camera2D.PseudoBackBufferWidth, Camera2D.PseudoBackBufferHeight), texture))
        {
            Mesh.Shader = shader;
        }

        public Material Material { get { return Mesh.FirstMaterial; } }
    }

    public class PostprocessScene : Scene2D
    {
        public PostprocessScene(Texture texture, Shader shader)
        {
            PostProcess = new PostProcess(texture, shader);
            Add(PostProcess);
        }

        public PostProcess PostProcess { get; }
    }
}

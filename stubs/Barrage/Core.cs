// Stand-in for the core of the engine's scene graph (namespace Barrage): motions, elements, items,
// meshes, materials, scenes, sections and the game's section switching. Nothing is drawn: Update
// runs every element's DoUpdate and Render walks elements and meshes without a GPU.
using System;
using System.Collections.Generic;
using Barrage.Elements;
using Barrage.Render;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using N = System.Numerics;

namespace Barrage
{
    /// <summary>Scale, rotation and translation of an element, relative to a parent matrix.</summary>
    public class Motion
    {
        public Vector3 Translation { get; set; }
        public Quaternion Rotation { get; set; } = Quaternion.Identity;
        public Vector3 Scale { get; set; } = Vector3.One;
        public Matrix Parent { get; set; } = Matrix.Identity;

        /// <summary>The local matrix; a matrix set here is split back into scale, rotation and translation.</summary>
        public Matrix Matrix
        {
            get { return Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateTranslation(Translation); }
            set
            {
                N.Vector3 scale, translation;
                N.Quaternion rotation;
                N.Matrix4x4.Decompose(value, out scale, out rotation, out translation);
                Scale = scale;
                Rotation = rotation;
                Translation = translation;
            }
        }

        public Matrix WorldMatrix { get { return Matrix * Parent; } }

        /// <summary>The matrices are worked out when read, so there is nothing to bring up to date.</summary>
        public void Update()
        {
        }

        public void Reset()
        {
            Translation = Vector3.Zero;
            Rotation = Quaternion.Identity;
            Scale = Vector3.One;
            Parent = Matrix.Identity;
        }

        public static implicit operator Matrix(Motion motion) { return motion.WorldMatrix; }
    }

    public abstract class Element : IDisposable
    {
        protected Motion motion = new Motion();

        public Motion Motion { get { return motion; } }
        public bool Visible { get; set; } = true;
        public Node Parent { get; internal set; }

        /// <summary>Runs whether the element is visible or not; only Render skips hidden elements.</summary>
        public void Update()
        {
            if (Parent != null)
                motion.Parent = Parent.Motion.WorldMatrix;
            DoUpdate();
        }

        protected virtual void DoUpdate()
        {
        }

        public void Render()
        {
            if (Visible)
                DoRender();
        }

        protected virtual void DoRender()
        {
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>An element made of meshes.</summary>
    public class Item : Element
    {
        protected List<Mesh> meshes = new List<Mesh>();

        public Item()
        {
        }

        public Item(Mesh mesh)
        {
            addMesh(mesh);
        }

        internal IEnumerable<Mesh> Meshes { get { return meshes; } }

        public Mesh Mesh { get { return meshes.Count > 0 ? meshes[0] : null; } }

        public Color Diffuse
        {
            get { return Mesh.Diffuse; }
            set { foreach (Mesh m in meshes) m.Diffuse = value; }
        }

        public void addMesh(Mesh mesh)
        {
            meshes.Add(mesh);
        }

        protected override void DoRender()
        {
            foreach (Mesh m in meshes)
                m.Render(motion);
        }

        public override void Dispose()
        {
            foreach (Mesh m in meshes)
                m.Dispose();
            base.Dispose();
        }
    }

    public class Material
    {
        public Color Diffuse { get; set; } = Color.White;
        public Color Ambient { get; set; }
        public Color Specular { get; set; }
        public float Shininess { get; set; }
        public Texture Texture { get; set; }
        public List<Texture> Textures { get; } = new List<Texture>();
        public List<float> FloatParameters { get; } = new List<float>();
        public List<Vector4[]> Vector4ArrayParameters { get; } = new List<Vector4[]>();
    }

    public class Mesh : IDisposable
    {
        protected List<Material> materials = new List<Material>();
        protected Shaders.Shader shader;

        public Shaders.Shader Shader
        {
            get { return shader; }
            set { shader = value; }
        }

        /// <summary>A mesh given no material gets a plain white one the first time it is asked for.</summary>
        public Material FirstMaterial
        {
            get
            {
                if (materials.Count == 0)
                    materials.Add(new Material());
                return materials[0];
            }
        }

        public Color Diffuse
        {
            get { return FirstMaterial.Diffuse; }
            set { FirstMaterial.Diffuse = value; }
        }

        public virtual void Render(Motion motion)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class Scene : IDisposable
    {
        readonly List<Element> elements = new List<Element>();
        readonly List<Light> lights = new List<Light>();

        public Camera Camera { get; set; }
        public bool Enabled { get; set; } = true;

        internal IEnumerable<Element> Elements { get { return elements; } }

        public void Add(Element element)
        {
            elements.Add(element);
        }

        public void addLight(Light light)
        {
            lights.Add(light);
        }

        public virtual void Update()
        {
            foreach (Element e in elements.ToArray())
                e.Update();
        }

        public virtual void Render()
        {
            foreach (Element e in elements)
                e.Render();
        }

        public virtual void Dispose()
        {
            foreach (Element e in elements)
                e.Dispose();
            elements.Clear();
        }
    }

    /// <summary>One screen of the game: its scenes, updated every frame, and its render processes.</summary>
    public abstract class GameSection : IDisposable
    {
        internal readonly List<Scene> scenes = new List<Scene>();
        protected List<RenderProcess> renderProcesses = new List<RenderProcess>();

        public abstract int Id { get; }

        /// <summary>Runs when the section becomes the current one.</summary>
        public virtual void InitSection()
        {
            initScenes();
            initRenderProcesses();
        }

        protected virtual void initScenes()
        {
        }

        protected virtual void initRenderProcesses()
        {
        }

        public void AddScene(Scene scene)
        {
            scenes.Add(scene);
        }

        public void AddRenderProcess(RenderProcess process)
        {
            renderProcesses.Add(process);
        }

        public virtual void MainLoop()
        {
        }

        internal void UpdateScenes()
        {
            foreach (Scene s in scenes.ToArray())
                if (s.Enabled)
                    s.Update();
        }

        internal void Render()
        {
            foreach (RenderProcess p in renderProcesses.ToArray())
                p.Render();
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>The game loop's side of the game: the current section and the switch to the next one.</summary>
    public abstract class Game
    {
        int nextGameSectionId = -1;

        /// <summary>The current section's id.</summary>
        protected int state = -1;

        /// <summary>The section with this id is built by GetSection and opened at the next frame.</summary>
        public int NextGameSectionId
        {
            get { return nextGameSectionId; }
            set { nextGameSectionId = value; }
        }

        /// <summary>This section is opened at the next frame.</summary>
        public GameSection NextGameSection { get; set; }

        public GameSection CurrentSection { get; private set; }

        public abstract GameSection GetSection(int sectionId);

        protected internal virtual void Initialize()
        {
        }

        public virtual void MainLoop()
        {
            GameSection next = NextGameSection;
            if (next == null && nextGameSectionId >= 0)
                next = GetSection(nextGameSectionId);
            NextGameSection = null;
            nextGameSectionId = -1;
            if (next != null)
            {
                if (CurrentSection != null)
                    CurrentSection.Dispose();
                CurrentSection = next;
                state = next.Id;
                next.InitSection();
            }

            if (CurrentSection != null)
                CurrentSection.MainLoop();
        }
    }
}

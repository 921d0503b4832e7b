// Stand-in for the engine's meshes, fonts, shaders, textures and content (namespaces
// Barrage.Meshes, .Meshes.Text, .GameUtils.Meshes, .GameUtils.Meshes.Avatar, .Global.Vertex,
// .Shaders, .Textures, .ContentPipeline). There is no GPU: meshes keep their settings and text,
// and every asset is a blank placeholder handed out by name.
using System.Collections.Generic;
using Barrage.ContentPipeline;
using Barrage.Shaders;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage.ContentPipeline
{
    /// <summary>Placeholder assets by name: the same name always gives the same placeholder.</summary>
    public class AssetTable<T> where T : new()
    {
        readonly Dictionary<string, T> assets = new Dictionary<string, T>();

        public T this[string name]
        {
            get
            {
                T asset;
                if (!assets.TryGetValue(name, out asset))
                    assets[name] = asset = new T();
                return asset;
            }
        }
    }

    public class AvatarColladaAnimation
    {
    }

    public class XmlSource
    {
    }
}

namespace Barrage.Shaders
{
    public class Shader
    {
    }

    public static class ShaderManager
    {
        public static AssetTable<Shader> Shaders { get; } = new AssetTable<Shader>();
    }
}

namespace Barrage.Textures
{
    public static class TextureManager
    {
        public static AssetTable<Texture2D> Textures { get; } = new AssetTable<Texture2D>();

        public static Texture LoadTexture(string name, bool mipmaps)
        {
            return Textures[name];
        }
    }
}

namespace Barrage.Meshes
{
    public class Sized2DRectangleMesh : Mesh
    {
        public Sized2DRectangleMesh(Vector2 size, Texture texture)
        {
            Size = size;
            FirstMaterial.Texture = texture;
        }

        public Vector2 Size { get; set; }
        public Vector2 Offset { get; set; }
    }

    public class BorderedRectangle : Sized2DRectangleMesh
    {
        public BorderedRectangle(Texture texture, Vector2 size, float[] borders) : base(size, texture)
        {
        }
    }

    public class ModelMesh
    {
        public string Name { get; set; }
    }

    /// <summary>One model drawn at many places; the places are rebuilt by the caller every frame.</summary>
    public class InstancedMesh : Mesh
    {
        readonly List<Matrix> instances = new List<Matrix>();

        public InstancedMesh(string model)
        {
            ModelMesh = new ModelMesh { Name = model.Substring(model.LastIndexOf('/') + 1) };
        }

        public ModelMesh ModelMesh { get; }

        /// <summary>The placeholder model has a single mesh.</summary>
        public static List<InstancedMesh> LoadMeshes(string model, Shader shader)
        {
            return new List<InstancedMesh> { new InstancedMesh(model) { Shader = shader } };
        }

        public void ClearInstances()
        {
            instances.Clear();
        }

        public void AddInstance(Matrix world, bool visible)
        {
            if (visible)
                instances.Add(world);
        }

        public void UpdateData()
        {
        }
    }

    public struct Particle
    {
        public Vector3 Position;
        public Color Color;
        public float Size;
    }

    public class ParticleMesh : Mesh
    {
        public ParticleMesh(Texture texture, int maxParticles, Shader shader)
        {
            FirstMaterial.Texture = texture;
            ParticleData = new Particle[maxParticles];
            this.shader = shader;
        }

        public Particle[] ParticleData { get; }
        public int MaxParticles { get { return ParticleData.Length; } }
        public int ParticleNumber { get; set; }
    }
}

namespace Barrage.Meshes.Text
{
    public enum HorizontalAlignment { Left, Center, Right }

    public enum VerticalAlignment { Center }

    public class BitmapFont
    {
    }

    public static class BitmapFontManager
    {
        public static AssetTable<BitmapFont> Fonts { get; } = new AssetTable<BitmapFont>();
    }

    public class TextDrawProperties
    {
        public TextDrawProperties(float scale, Vector2 offset, HorizontalAlignment alignment)
        {
            Scale = scale;
            Offset = offset;
        }

        public TextDrawProperties(Vector2 offset, HorizontalAlignment alignment) : this(1, offset, alignment)
        {
        }

        public TextDrawProperties(HorizontalAlignment alignment) : this(1, Vector2.Zero, alignment)
        {
        }

        public float Scale { get; }
        public Vector2 Offset { get; }
    }

    public class TextBoxDrawProperties : TextDrawProperties
    {
        public TextBoxDrawProperties(HorizontalAlignment alignment, Vector2 size, float scale, VerticalAlignment verticalAlignment, Vector2 offset)
            : base(scale, offset, alignment)
        {
        }
    }

    /// <summary>A line of text; the terminal screen lists its text where the renderer would draw it.</summary>
    public class TextMesh : Mesh
    {
        public TextMesh(BitmapFont font, TextDrawProperties properties, int maxLength = 256)
        {
            Properties = properties;
        }

        internal TextDrawProperties Properties { get; }

        public string Text { get; set; } = "";
        public Vector2 Offset { get; set; }
        public float Scale { get; set; } = 1;
    }

    public class TextBoxMesh : TextMesh
    {
        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties) : base(font, properties)
        {
        }
    }
}

namespace Barrage.GameUtils.Meshes
{
    public class HUDRectangle : Barrage.Meshes.Sized2DRectangleMesh
    {
        public HUDRectangle(Vector2 size) : base(size, null)
        {
        }
    }

    public class HUDDetailRectangle : HUDRectangle
    {
        public HUDDetailRectangle(Vector2 size) : base(size)
        {
        }
    }

    public abstract class UserVertexMesh<T> : Mesh where T : struct
    {
        public T[] Vertices { get; private set; }

        public abstract PrimitiveType PrimitiveType { get; }
        public abstract int PrimitiveCount { get; }

        protected void initMesh(int vertexCount)
        {
            Vertices = new T[vertexCount];
        }
    }
}

namespace Barrage.Global.Vertex
{
    public struct VertexNormalMap
    {
        public Vector3 Position, Normal, Tangent, Binormal;
        public Vector2 TextureCoordinate;

        public VertexNormalMap(Vector3 position, Vector2 textureCoordinate, Vector3 normal, Vector3 tangent, Vector3 binormal)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
            Normal = normal;
            Tangent = tangent;
            Binormal = binormal;
        }
    }
}

namespace Barrage.GameUtils.Meshes.Avatar
{
    /// <summary>An avatar model: its description, animation and expression are kept, nothing is drawn.</summary>
    public class Avatar : Mesh
    {
        public Avatar(AvatarDescription description)
        {
            Description = description;
        }

        public Avatar(PlayerIndex player)
            : this(Gamer.SignedInGamers[player] != null ? Gamer.SignedInGamers[player].Avatar : AvatarDescription.CreateRandom(AvatarBodyType.Male))
        {
        }

        public AvatarDescription Description { get; private set; }
        public AvatarColladaAnimation Animation { get; private set; }
        public Barrage.Global.Timer Timer { get; set; }
        public AvatarExpression Expression { get; set; }
        public float AnimationSpeed { get; set; } = 1;

        public void StartAnimation(AvatarColladaAnimation animation, bool loop)
        {
            Animation = animation;
        }

        public void ChangeDescription(AvatarDescription description)
        {
            Description = description;
        }

        public void Update()
        {
        }
    }
}

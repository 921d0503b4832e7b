// Stand-in for the engine's elements (namespaces Barrage.Elements, .Elements.Cameras, .Items and
// .Items._2D): nodes, cameras, lights, the skybox, particle emitters, rectangles and text items.
// Cameras work out their matrices; there is no renderer, so nothing is drawn and no particle moves.
using System.Collections.Generic;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using N = System.Numerics;

namespace Barrage.Elements
{
    /// <summary>An element holding child elements.</summary>
    public class Node : Element
    {
        readonly List<Element> elements = new List<Element>();

        internal IEnumerable<Element> Children { get { return elements; } }

        public void addElement(Element element)
        {
            elements.Add(element);
            element.Parent = this;
        }

        public void removeElement(Element element)
        {
            if (elements.Remove(element))
                element.Parent = null;
        }

        protected override void DoUpdate()
        {
            foreach (Element e in elements.ToArray())
                e.Update();
        }

        protected override void DoRender()
        {
            foreach (Element e in elements.ToArray())
                e.Render();
        }

        public override void Dispose()
        {
            foreach (Element e in elements.ToArray())
                e.Dispose();
            base.Dispose();
        }
    }

    /// <summary>A camera's motion holds its view matrix.</summary>
    public class Camera : Element
    {
        protected Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 16f / 9f, 0.1f, 10000f);

        public virtual Vector3 Position { get { return Matrix.Invert(View).Translation; } }
        public Matrix View { get { return motion.WorldMatrix; } }
        public Matrix Projection { get { return projection; } }

        /// <summary>
        /// Projects a point seen by one camera onto the plane of the other at the same screen
        /// place; false when the point lies behind the first camera.
        /// </summary>
        public static bool TransformProjections(Camera from, Camera to, Vector3 point, out Vector3 projection)
        {
            N.Vector4 clip = N.Vector4.Transform(new N.Vector3(point.X, point.Y, point.Z), (N.Matrix4x4)(from.View * from.Projection));
            if (clip.W <= 0)
            {
                projection = Vector3.Zero;
                return false;
            }
            N.Vector3 ndc = new N.Vector3(clip.X, clip.Y, clip.Z) / clip.W;
            projection = N.Vector3.Transform(ndc, (N.Matrix4x4)Matrix.Invert(to.View * to.Projection));
            return true;
        }
    }

    public class Light : Element
    {
        public Light(Color color)
        {
            Diffuse = color;
        }

        public Color Diffuse { get; set; }
        public Color Ambient { get; set; }
        public Color Specular { get; set; }
        public Vector3 Attenuation { get; set; }
    }
}

namespace Barrage.Elements.Cameras
{
    /// <summary>The 2D camera: screen units over a pseudo back buffer of 1280 by 720.</summary>
    public class Camera2D : Camera
    {
        public static float PseudoBackBufferWidth { get { return 1280; } }
        public static float PseudoBackBufferHeight { get { return 720; } }

        public Camera2D()
        {
            projection = Matrix.CreateScale(2 / PseudoBackBufferWidth, 2 / PseudoBackBufferHeight, 1);
        }
    }

    /// <summary>A camera that never moves, in the same screen units as Camera2D.</summary>
    public class StaticCamera3D : Camera2D
    {
    }

    /// <summary>Follows another camera mirrored in the water plane y = 0, for reflections.</summary>
    public class InvertedCamera : Camera
    {
        readonly Camera source;

        public InvertedCamera(Camera source)
        {
            this.source = source;
        }

        protected override void DoUpdate()
        {
            motion.Matrix = Matrix.CreateScale(1, -1, 1) * source.View;
            projection = source.Projection;
            base.DoUpdate();
        }
    }
}

namespace Barrage.Items
{
    public class Skybox : Item
    {
        public Skybox(string model) : base(new Mesh())
        {
        }
    }

    /// <summary>Its settings are kept; no particle is simulated or drawn.</summary>
    public class ParticleEmitter : Item
    {
        public float birthRate, lifespan, baseSize, randomSize, linearSizeVariation, quadraticSizeVariation;
        public Vector3 baseColor, baseSpeed, colorVariation, gravity, randomColor, randomOrigin, randomSpeed;
        public bool WorldTransform;

        public ParticleEmitter(Texture texture, int maxParticles)
            : base(new ParticleMesh(texture, maxParticles, null))
        {
        }

        public void Emit()
        {
        }

        public void Emit(Vector3 position)
        {
        }
    }
}

namespace Barrage.Items._2D
{
    public class Rectangle : Item
    {
        public Rectangle(Texture texture, Vector2 size) : base(new Sized2DRectangleMesh(size, texture))
        {
        }

        public Rectangle(Vector2 size, Color color) : this(null, size)
        {
            Diffuse = color;
        }

        public Sized2DRectangleMesh RectangleMesh { get { return (Sized2DRectangleMesh)Mesh; } }
    }

    public class BasicText : Item
    {
        public BasicText(BitmapFont font, TextDrawProperties properties, int maxLength)
            : base(new TextMesh(font, properties, maxLength))
        {
        }

        public string Text
        {
            get { return ((TextMesh)Mesh).Text; }
            set { ((TextMesh)Mesh).Text = value; }
        }
    }
}

// Stand-in for the engine's 2D physics library (namespaces Barrage.FarseerPhysics, .Dynamics,
// .Collisions, .Factories): bodies move by their velocity and gravity, and every step the
// outlines of the added geoms are tested for overlap, which raises OnCollision on both geoms.
using System.Collections.Generic;
using Barrage.FarseerPhysics.Collisions;
using Barrage.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace Barrage.FarseerPhysics
{
    public class PhysicsSimulator
    {
        readonly List<Body> bodies = new List<Body>();
        readonly List<Geom> geoms = new List<Geom>();

        public bool Enabled { get; set; } = true;
        public Vector2 Gravity { get; set; }

        public void Add(Body body) { if (!bodies.Contains(body)) bodies.Add(body); }
        public void Add(Geom geom) { if (!geoms.Contains(geom)) geoms.Add(geom); }
        public void Remove(Body body) { bodies.Remove(body); }
        public void Remove(Geom geom) { geoms.Remove(geom); }

        public void Clear()
        {
            bodies.Clear();
            geoms.Clear();
        }

        public void Update(float seconds)
        {
            foreach (Body b in bodies)
            {
                if (!b.IgnoreGravity)
                    b.LinearVelocity += Gravity * seconds;
                // Rotation is never integrated here and overlapping bodies are never pushed apart,
                // unlike Farseer.
                b.Position += b.LinearVelocity * seconds;
            }

            Geom[] all = geoms.ToArray();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].Overlaps(all[j]))
                    {
                        ContactList contacts = new ContactList();
                        // The handler's return value is ignored and the contact list stays empty;
                        // in Farseer a false return cancels the collision response and the list
                        // holds the contact points.
                        if (all[i].OnCollision != null) all[i].OnCollision(all[i], all[j], contacts);
                        if (all[j].OnCollision != null) all[j].OnCollision(all[j], all[i], contacts);
                    }
        }
    }
}

namespace Barrage.FarseerPhysics.Dynamics
{
    public class Body
    {
        public Vector2 Position { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float Rotation { get; set; }
        public float AngularVelocity { get; set; }
        public bool IgnoreGravity { get; set; }

        public void Dispose()
        {
        }
    }
}

namespace Barrage.FarseerPhysics.Collisions
{
    public class Vertices : List<Vector2>
    {
        public Vertices()
        {
        }

        public Vertices(int capacity) : base(capacity)
        {
        }
    }

    public class ContactList : List<Vector2>
    {
    }

    public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);

    /// <summary>An outline fixed to a body; bodies never rotate here, so its bounds move with the body.</summary>
    public class Geom
    {
        Vector2 min, max;

        public CollisionEventHandler OnCollision;

        internal Geom(Body body, Vertices vertices)
        {
            Body = body;
            SetVertices(vertices);
        }

        public Body Body { get; }
        public object Tag { get; set; }
        public bool CollisionResponseEnabled { get; set; } = true;
        public float RestitutionCoefficient { get; set; }
        public float FrictionCoefficient { get; set; }

        public void SetVertices(Vertices vertices)
        {
            min = new Vector2(float.MaxValue);
            max = new Vector2(float.MinValue);
            foreach (Vector2 v in vertices)
            {
                min = new Vector2(System.Math.Min(min.X, v.X), System.Math.Min(min.Y, v.Y));
                max = new Vector2(System.Math.Max(max.X, v.X), System.Math.Max(max.Y, v.Y));
            }
        }

        /// <summary>Outlines that only touch do not overlap.</summary>
        internal bool Overlaps(Geom other)
        {
            // Only the unrotated bounds of each outline are compared, where Farseer tests the
            // polygon itself as its body rotates.
            Vector2 a = Body.Position, b = other.Body.Position;
            return a.X + min.X < b.X + other.max.X && b.X + other.min.X < a.X + max.X
                && a.Y + min.Y < b.Y + other.max.Y && b.Y + other.min.Y < a.Y + max.Y;
        }

        public void Dispose()
        {
        }
    }
}

namespace Barrage.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        public static BodyFactory Instance { get; } = new BodyFactory();

        /// <summary>
        /// Mass and moment of inertia are ignored here, unlike Farseer, which sets both on the new
        /// body.
        /// </summary>
        public Body CreateBody(float mass, float momentOfInertia)
        {
            return new Body();
        }
    }

    public class GeomFactory
    {
        public static GeomFactory Instance { get; } = new GeomFactory();

        public Geom CreateRectangleGeom(Body body, float width, float height)
        {
            Vertices v = new Vertices(4);
            v.Add(new Vector2(-width / 2, -height / 2));
            v.Add(new Vector2(width / 2, -height / 2));
            v.Add(new Vector2(width / 2, height / 2));
            v.Add(new Vector2(-width / 2, height / 2));
            return new Geom(body, v);
        }
    }
}

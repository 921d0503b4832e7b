/*
 * A game object backed by a rectangular Farseer body and geom. Collisions are detected but not
 * physically resolved. The geom's Tag points back to the entity, so collision code can recover it.
 * Update moves the body horizontally by speed times the stage timer's last interval. Resize
 * rebuilds the outline through one static vertex list. Dispose releases the body and the geom.
 */
using Barrage.FarseerPhysics.Collisions;
using Barrage.FarseerPhysics.Dynamics;
using Barrage.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Barrage;

namespace AvatarNinja.Logic.Entities
{
    class Entity : System.IDisposable
    {
        private Vector2 size;
        protected Barrage.FarseerPhysics.Collisions.Geom geom = null;
        protected Barrage.FarseerPhysics.Dynamics.Body body = null;
        private Stage stage;
        private float speed = 0.0f;

        public Vector2 Size { get { return size; } }
        public Barrage.FarseerPhysics.Collisions.Geom Geom { get { return geom; } }
        public Barrage.FarseerPhysics.Dynamics.Body Body { get { return body; } }
        public Vector2 Position
        {
            get { return body.Position; }
            protected set { body.Position = value; }
        }
        public Stage Stage { get { return stage; } }

        protected Entity(Vector2 size)
        {
            this.size = size;

            InitPhysics(size);
        }

        protected virtual void InitPhysics(Vector2 size)
        {
            // Mass 1 and a moment of inertia of float.MaxValue, so torques hardly turn the body.
            body = BodyFactory.Instance.CreateBody(1.0f, float.MaxValue);
            body.IgnoreGravity = true;

            geom = GeomFactory.Instance.CreateRectangleGeom(body, size.X, size.Y);
            // With response off, overlaps are still reported but nothing pushes the bodies apart.
            geom.CollisionResponseEnabled = false;
            geom.RestitutionCoefficient = 0.0f;
            geom.FrictionCoefficient = 0.0f;
            // The tag lets a collision handler that holds only the geom reach this entity.
            geom.Tag = this;
        }

        protected void Resize(Vector2 size)
        {
            this.size = size;

            RegenerateVertices(size);
            // squareVertices is shared by all entities and rebuilt just before this call, so the
            // two steps must stay together.
            geom.SetVertices(squareVertices);
        }

        public float Speed { get { return speed; } }

        protected void SetSpeed(float speed)
        {
            this.speed = speed;
        }

        static Vertices squareVertices = new Vertices(16);

        public void SetStage(Stage stage)
        {
            this.stage = stage;
        }

        public virtual void Update()
        {
            // A stage must be set first, or this throws NullReferenceException. With speed -3 and
            // a 0.5 s interval, x changes by -1.5.
            Position +=
                new Vector2(
                    speed * stage.Timer.LastIntervalSeconds,
                    0);

            // Zeroing the velocity leaves the speed step above as the only horizontal movement.
            body.LinearVelocity = Vector2.Zero;
        }

        public virtual Vector3 WorldPosition { get { return stage.WorldPosition(Position); } }
        public Matrix WorldMatrix { get { return Matrix.CreateTranslation(WorldPosition); } }

        /// <summary>
        /// Outlines the rectangle with five points per edge at quarter steps, sharing corners, 16
        /// in all: the left edge from -Y to +Y, then the top, right and bottom edges. Size (2, 4)
        /// starts at (-1, -2).
        /// </summary>
        private static void RegenerateVertices(Vector2 size)
        {
            squareVertices.Clear();
            squareVertices.Add(new Vector2(-size.X * 0.50f, -size.Y * 0.50f));
            squareVertices.Add(new Vector2(-size.X * 0.50f, -size.Y * 0.25f));
            squareVertices.Add(new Vector2(-size.X * 0.50f, size.Y * 0.00f));
            squareVertices.Add(new Vector2(-size.X * 0.50f, size.Y * 0.25f));
            squareVertices.Add(new Vector2(-size.X * 0.50f, size.Y * 0.50f));
            squareVertices.Add(new Vector2(-size.X * 0.25f, size.Y * 0.50f));
            squareVertices.Add(new Vector2(size.X * 0.0f, size.Y * 0.50f));
            squareVertices.Add(new Vector2(size.X * 0.25f, size.Y * 0.50f));
            squareVertices.Add(new Vector2(size.X * 0.50f, size.Y * 0.50f));
            squareVertices.Add(new Vector2(size.X * 0.50f, size.Y * 0.25f));
            squareVertices.Add(new Vector2(size.X * 0.50f, 0));
            squareVertices.Add(new Vector2(size.X * 0.50f, -size.Y * 0.25f));
            squareVertices.Add(new Vector2(size.X * 0.50f, -size.Y * 0.50f));
            squareVertices.Add(new Vector2(size.X * 0.25f, -size.Y * 0.50f));
            squareVertices.Add(new Vector2(0.0f, -size.Y * 0.50f));
            squareVertices.Add(new Vector2(-size.X * 0.25f, -size.Y * 0.50f));
        }

        public virtual void Dispose()
        {
            if (body != null)
            {
                body.Dispose();
                // Nulling after Dispose makes a second Dispose skip these objects.
                body = null;
            }
            if (geom != null)
            {
                geom.Dispose();
                geom = null;
            }

            stage = null;
        }
    }
}

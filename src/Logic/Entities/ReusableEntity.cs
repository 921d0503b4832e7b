/*
 * A poolable entity. Init attaches it to a stage and adds its body and geom to the global physics;
 * Release detaches it and removes them. Released is true while no stage is set, and Dispose
 * releases an entity that is still active before freeing its physics objects.
 */
using Microsoft.Xna.Framework;
using Barrage;

namespace AvatarNinja.Logic.Entities
{
    abstract class ReusableEntity : Entity
    {
        public bool Released { get { return Stage == null; } }

        public ReusableEntity(Vector2 size)
            : base(size)
        {

        }

        protected void Init(Stage stage, Vector2 position)
        {
            base.SetStage(stage);
            Position = position;

            Barrage.Global.Engine.Physics.Add(Body);
            Barrage.Global.Engine.Physics.Add(Geom);
        }

        public virtual void Release()
        {
            base.SetStage(null);

            // The geom is removed before the body, the reverse of the order Init adds them.
            Barrage.Global.Engine.Physics.Remove(Geom);
            Barrage.Global.Engine.Physics.Remove(Body);
        }

        public override void Dispose()
        {
            if(!Released)
            {
                Release();
            }
            base.Dispose();
        }
    }
}

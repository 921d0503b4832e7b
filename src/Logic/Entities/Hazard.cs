/*
 * Gives each hazard type its height and size from GameGlobals, and defines a reusable hazard
 * entity that takes on those values when it is initialised for a given type and horizontal
 * position.
 */
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements;

namespace AvatarNinja.Logic.Entities
{
    class Hazard : ReusableEntity
    {

        /// <summary>
        /// HighWood and Wall have their own heights, and every other type, FloatingLog included,
        /// falls back to the low hazard height.
        /// </summary>
        public static float GetHeight(HazardType type)
        {
            switch (type)
            {
                case HazardType.HighWood:
                    return GameGlobals.HighHazardHeight;
                case HazardType.Wall:
                    return GameGlobals.WallHeight;
            }
            return GameGlobals.LowHazardHeight;
        }

        public static Vector2 GetSize(HazardType type)
        {
            switch (type)
            {
                case HazardType.HighWood:
                    return GameGlobals.HighHazardSize;
                case HazardType.Wall:
                    return GameGlobals.WallSize;
                // The default label is stacked with FloatingLog, so any type not listed gets the
                // low hazard size.
                default:
                case HazardType.FloatingLog:
                    return GameGlobals.LowHazardSize;
            }
        }

        private HazardType hazardType;
        public HazardType HazardType { get { return hazardType; } }

        public Hazard()
            : base(Vector2.One)
        {
        }
        
        public void Init(Stage stage, HazardType type, float position)
        {
            // The entity is resized before the base Init, so it already has the new type's size
            // when it is placed at the position and the type's height.
            Resize(GetSize(type));
            Init(stage, new Vector2(position, GetHeight(type)));
            hazardType = type;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}

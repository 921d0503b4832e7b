/*
 * Orbits a target Motion and eases toward one of 40 preset viewpoints. The current state, angles,
 * radius and position are static, so every AvatarCamera shares them. A new camera picks a random
 * state and snaps to it only while no state has been chosen yet; later cameras continue from where
 * the last one left off. GetData maps each pair of states to one of 20 presets and mirrors the odd
 * state of the pair. Each DoUpdate damps the radius and angles toward the preset and combines them
 * with the target's rotation. It then places the camera behind the target, builds the view matrix
 * and shifts it by Offset.
 */
using Barrage;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Items.Menu
{
    class AvatarCamera : Barrage.Elements.Camera
    {
        private Vector3 offset = Vector3.Zero;
        public Vector3 Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        float speed = 2;

        public AvatarCamera(Motion target)
        {
            this.target = target;
            SetViewportSize(Barrage.Global.Engine.AspectRatio);

            // currentPos is static, so this branch runs only for the first camera constructed.
            if (currentPos == -1)
            {
                // Next(40) yields any of the 40 states, 0 to 39.
                currentPos = Barrage.Global.GameMath.Random.Next(POS_COUNT);
                GetData(currentPos, out yawPitchRoll, out radius);
            }
        }

        /// <summary>
        /// Picks among the other 39 states: drawing from 39 and skipping past the current value
        /// guarantees a change.
        /// </summary>
        public void ChangeViewpoint()
        {
            int newPos = Barrage.Global.GameMath.Random.Next(POS_COUNT - 1);
            // With currentPos 5, a draw of 4 stays 4, and a draw of 5 becomes 6. The highest draw,
            // 38, becomes 39, so all 40 states stay reachable.
            if (newPos >= currentPos)
            {
                newPos++;
            }
            currentPos = newPos;
        }

        private void GetData(int state, out Vector3 yawPitchRoll, out float radius)
        {
            // Each preset serves two consecutive states. States 30 and 31 give 15, which has no
            // case, so they fall to the default and get case 0's values.
            switch (state / 2)
            {
                case 0:
                default:
                    {
                        yawPitchRoll = new Vector3(-0.3f, -0.325f, 0.25f);
                        radius = 0.8f;
                        break;
                    }
                case 1:
                    {
                        yawPitchRoll = new Vector3(-1.45f, 0f, 0f);
                        radius = 0.96f;
                        break;
                    }
                case 2:
                    {
                        yawPitchRoll = new Vector3(-2.55f, -0.308f, 0.18f);
                        radius = 1.07f;
                        break;
                    }
                case 3:
                    {
                        yawPitchRoll = new Vector3(0f, 0.1f, 0f);
                        radius = 1.07f;
                        break;
                    }
                case 4:
                    {
                        yawPitchRoll = new Vector3(-2.95f, -0.25f, -0.17f);
                        radius = 0.93f;
                        break;
                    }
                case 5:
                    {
                        yawPitchRoll = new Vector3(-2.41f, -0.26f, 0.1f);
                        radius = 1.25f;
                        break;
                    }
                case 6:
                    {
                        yawPitchRoll = new Vector3(-0.62f, -0.1f, 0.2f);
                        radius = 1.25f;
                        break;
                    }
                case 7:
                    {
                        yawPitchRoll = new Vector3(-0.54f, -0.2f, 0.18f);
                        radius = 1.25f;
                        break;
                    }
                case 8:
                    {
                        yawPitchRoll = new Vector3(-2.71f, -0.2f, -0.25f);
                        radius = 1.32f;
                        break;
                    }
                case 9:
                    {
                        yawPitchRoll = new Vector3(-0.55f, -0.2f, 0.15f);
                        radius = 1.36f;
                        break;
                    }
                case 10:
                    {
                        yawPitchRoll = new Vector3(-0.39f, -0.21f, 0.1f);
                        radius = 1.28f;
                        break;
                    }
                case 11:
                    {
                        yawPitchRoll = new Vector3(-2.45f, -0.22f, 0f);
                        radius = 1.46f;
                        break;
                    }
                case 12:
                    {
                        yawPitchRoll = new Vector3(0.0f, 0.0f, 0.0f);
                        radius = 0.709f;
                        break;
                    }
                case 13:
                    {
                        yawPitchRoll = new Vector3(-0.59f, -0.18f, -0.1f);
                        radius = 0.57f;
                        break;
                    }
                case 14:
                    {
                        yawPitchRoll = new Vector3(0.0f, 0.28f, -0f);
                        radius = 1.41f;
                        break;
                    }
                case 16:
                    {
                        yawPitchRoll = new Vector3(-3.07f, -0.13f, -0.25f);
                        radius = 0.79f;
                        break;
                    }
                case 17:
                    {
                        yawPitchRoll = new Vector3(-0.365f, -0.193f, 0.33f);
                        radius = 1.287f;
                        break;
                    }
                case 18:
                    {
                        yawPitchRoll = new Vector3(-3.141592f, -0.1f, 0f);
                        radius = 1.5f;
                        break;
                    }
                case 19:
                    {
                        yawPitchRoll = new Vector3(-2.5f, 0.1f, 0.13f);
                        radius = 0.85f;
                        break;
                    }
            }

            // Odd states negate yaw and roll to mirror the even state's view: state 3 gives (1.45,
            // 0, 0) against state 2's (-1.45, 0, 0).
            if (state % 2 == 1)
            {
                yawPitchRoll = new Vector3(-yawPitchRoll.X, yawPitchRoll.Y, -yawPitchRoll.Z);
            }
        }

        /// <summary>
        /// -1 means no viewpoint has been chosen yet; the constructor checks for it.
        /// </summary>
        static int currentPos = -1;
        static Vector3 userYPR = new Vector3(0f, 0.5f, 0f);

        private const int POS_COUNT = 40;

        public static bool Auto = true;

        static Vector3 yawPitchRoll;
        static float radius;

        static Vector3 position;
        public override Vector3 Position { get { return position; } }

        private Motion target;

        public void SetViewportSize(float aspectRatio)
        {
            // The vertical field of view is 90 degrees, with near and far planes at 0.1 and
            // 100000.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, aspectRatio, 0.1f, 100000f);
        }

        protected override void DoUpdate()
        {
            Vector3 newYawPitchRoll;
            float newRadius;
            // The preset is looked up again every frame, so ChangeViewpoint only has to change
            // currentPos and the easing does the rest.
            GetData(currentPos, out newYawPitchRoll, out newRadius);

            // The radius is damped over the plain elapsed time. The angles below pass speed (2)
            // times the elapsed time.
            radius = Barrage.Global.GameMath.Damping(radius, newRadius, 0.7f, Barrage.Global.Timer.DefaultTimer.LastIntervalSeconds);

            // The angle target is the current angles plus this difference, not the raw preset, so
            // the damping follows the difference AngleDifferenceRadians returns rather than a
            // plain subtraction of the two vectors.
            Vector3 difference = Barrage.Global.GameMath.AngleDifferenceRadians(newYawPitchRoll, yawPitchRoll);

            yawPitchRoll = Barrage.Global.GameMath.Damping(yawPitchRoll, yawPitchRoll + difference, 0.7f, speed * Barrage.Global.Timer.DefaultTimer.LastIntervalSeconds);

            Quaternion rot = Quaternion.CreateFromYawPitchRoll(yawPitchRoll.X, yawPitchRoll.Y, yawPitchRoll.Z);

            rot.Normalize();

            // Combining the preset with the target's rotation makes the viewpoint turn along with
            // the target.
            Matrix concat = Matrix.CreateFromQuaternion(Quaternion.Concatenate(rot, target.Rotation));

            // Row 2 of the rotation is passed to CreateLookAt as its up vector and row 3 as the
            // viewing direction.
            Vector3 rightVec = Vector3.Normalize(new Vector3(concat.M21, concat.M22, concat.M23));
            Vector3 viewingVec = Vector3.Normalize(new Vector3(concat.M31, concat.M32, concat.M33));

            // The camera sits radius units back along the viewing direction from the target,
            // raised 0.35 on Y.
            position = target.Translation - viewingVec * radius + new Vector3(0, 0.35f, 0);

            motion.Matrix = Matrix.CreateLookAt(position, position + viewingVec, rightVec);

            // The offset is subtracted from the view matrix's translation, so it shifts the camera
            // in view space after the look-at.
            motion.Translation -= offset;

            // Inverting the view matrix recovers the camera's world position, so Position includes
            // the offset.
            position = Matrix.Invert(motion).Translation;

            base.DoUpdate();
        }
    }
}

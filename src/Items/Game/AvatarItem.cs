/*
 * Scene item that draws the player's avatar and keeps it in step with the stage's player
 * character. The constructor binds the mesh to the stage timer, loads three animation clips and
 * starts the running clip. Each update then does the following: it makes the avatar flicker while
 * the player is invincible, chooses a facial expression from the player's flags, speeds up the
 * animation as the hazard level rises, and swaps the clip only when the player's state changes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using AvatarNinja.Logic;
using AvatarNinja.Logic.Entities;
using Barrage.GameUtils.Meshes.Avatar;
using Barrage.ContentPipeline;
using Barrage;

namespace AvatarNinja.Items.Game
{
    class AvatarItem : Barrage.Item
    {
        private Avatar mesh;

        Stage stage;

        PlayerCharacter player;

        PlayerCharacterState lastState;

        /// <summary>
        /// Clip order matters: GetAnimationForState indexes this list as 0 for run, 1 for fall and
        /// 2 for slide.
        /// </summary>
        List<AvatarColladaAnimation> animations = new List<AvatarColladaAnimation>(5);

        public AvatarItem(Stage stage)
        {
            this.stage = stage;
            this.player = stage.PlayerCharacter;
            this.mesh = new Avatar(stage.PlayerCharacter.Owner);
            // The mesh shares the stage's timer, so its animation follows the stage clock.
            this.mesh.Timer = stage.Timer;

            animations.Add(Barrage.Global.Engine.ContentManager.Load<AvatarColladaAnimation>("Animations/Run"));
            animations.Add(Barrage.Global.Engine.ContentManager.Load<AvatarColladaAnimation>("Animations/Fall"));
            animations.Add(Barrage.Global.Engine.ContentManager.Load<AvatarColladaAnimation>("Animations/Slide"));

            mesh.StartAnimation(animations[0], true);
            // The initial state is recorded here so that the first update restarts the clip only
            // if the state has already changed.
            lastState = player.State;

            this.addMesh(mesh);
        }

        AvatarColladaAnimation GetAnimationForState(PlayerCharacterState state)
        {
            // Ducking plays the slide clip and Jumping plays the fall clip; Running and every
            // other state play the run clip.
            switch (state)
            {
                case PlayerCharacterState.Ducking: return animations[2];
                case PlayerCharacterState.Jumping: return animations[1];
                case PlayerCharacterState.Running: return animations[0];
                default:
                    return animations[0];
            }
        }

        protected override void DoUpdate()
        {
            // Integer division by 125 toggles visibility every 125 units of total time; for
            // example, 0 to 124 is visible, 125 to 249 is hidden, and so on.
            this.Visible = player.IsInvincible ? (Barrage.Global.Timer.DefaultTimer.TotalTime / 125) % 2 == 0 : true;

            // A fixed yaw of minus a quarter turn is reapplied every update, replacing any other
            // rotation.
            motion.Rotation = Quaternion.CreateFromYawPitchRoll((float)(-Math.PI * 0.5), 0, 0);

            AvatarExpression expression = new AvatarExpression();
            // The branches are checked in priority order, so invincibility overrides rhythm or
            // concentration, which overrides danger, then jumping, then ducking. The happy face is
            // used only when none of these apply.
            if (player.IsInvincible)
            {
                expression.LeftEyebrow = AvatarEyebrow.Angry;
                expression.RightEyebrow = AvatarEyebrow.Angry;
                expression.LeftEye = AvatarEye.Angry;
                expression.RightEye = AvatarEye.Angry;
                expression.Mouth = AvatarMouth.Angry;
            }
            else if (player.IsPerfectRythm || player.IsRecoveringConcentration)
            {
                expression.Mouth = AvatarMouth.Neutral;
                expression.LeftEye = AvatarEye.LookUp;
                expression.RightEye = AvatarEye.LookUp;
                expression.RightEyebrow = AvatarEyebrow.Raised;
                expression.LeftEyebrow = AvatarEyebrow.Raised;
            }   
            else if (player.IsInDanger)
            {
                expression.LeftEye = AvatarEye.Shocked;
                expression.RightEye = AvatarEye.Shocked;
                expression.LeftEyebrow = AvatarEyebrow.Sad;
                expression.RightEyebrow = AvatarEyebrow.Sad;
                expression.Mouth = AvatarMouth.Sad;
            }
            else if (player.IsJumping)
            {
                expression.Mouth = AvatarMouth.PhoneticAi;
                expression.LeftEye = AvatarEye.LookDown;
                expression.RightEye = AvatarEye.LookDown;
                expression.LeftEyebrow = AvatarEyebrow.Angry;
                expression.RightEyebrow = AvatarEyebrow.Angry;
            }
            else if (player.IsDuck)
            {
                expression.LeftEye = AvatarEye.LookLeft;
                expression.RightEye = AvatarEye.LookLeft;
                expression.LeftEyebrow = AvatarEyebrow.Raised;
                expression.RightEyebrow = AvatarEyebrow.Raised;
                expression.Mouth = AvatarMouth.Laughing;
            }
            else { 
                expression.LeftEye = AvatarEye.Neutral;
                expression.RightEye = AvatarEye.Neutral;
                expression.LeftEyebrow = AvatarEyebrow.Neutral;
                expression.RightEyebrow = AvatarEyebrow.Neutral;
                expression.Mouth = AvatarMouth.Happy;
            }

            mesh.Expression = expression;

            // The speed rises by 0.05 per hazard level from a base of 1 and is clamped between 1
            // and 2.5; for example, level 10 gives 1.5, and any level from 30 upward gives 2.5.
            mesh.AnimationSpeed = Barrage.Global.GameMath.Clamp(
                1,
                2.5f,
                1 + 0.05f * stage.HazardsManager.CurrentLevel
                );

            // The clip is restarted only on a state change, so a looping clip is not reset every
            // frame.
            if (player.State != lastState)
            {
                lastState = player.State;
                mesh.StartAnimation(GetAnimationForState(lastState), true);
            }

            // The mesh is updated after the expression, speed and clip are set, so these changes
            // take effect this frame.
            mesh.Update();

            base.DoUpdate();
        }
    }
}

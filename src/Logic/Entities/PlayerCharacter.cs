/*
 * Player-controlled runner entity. Its physics body ignores gravity and has its rotation held at
 * zero, and its collisions with bonuses, hazards and power-ups are passed to the stage. Each
 * playable Update runs a Running/Jumping/Ducking state machine from button input. It also tracks
 * two meters in [0,1]: rhythm, which decays at a speed set by concentration and rises with A
 * presses, and concentration, which recovers over time. Crashes cut both meters and reset the
 * distance that builds the score multiplier. Timed states (invincibility, perfect rhythm,
 * concentration recovery, extra multiplier) are start timestamps compared against the stage timer.
 * Starting any power-up first clears the others through EndPowerUps, and events report jumps,
 * ducks, crashes, shield loss and shuriken throws.
 */
using System;

using Barrage.Global;
using Barrage.Elements;
using Barrage.Input;
using Barrage.FarseerPhysics.Factories;
using Barrage.FarseerPhysics.Collisions;
using Barrage.FarseerPhysics.Dynamics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Logic.Entities
{
    /*
     * COMPORTAMIENTO DEL RITMO:
     * Al pulsar el botón A el ritmo sube 0.02 
     * Cuando te golpeas el ritmo cae inmediatamente un 33%
     * 
     * COMPORTAMIENTO DEL MULTIPLICADOR
     * Depende de la distancia
     */ 

        /// <summary>
        /// Character playable by the player
        /// </summary>
    class PlayerCharacter
        : Entity
    {
        /// <summary>
        /// Recomputed by UpdateMultiplier on every playable Update.
        /// </summary>
        public float Multiplier
        {
            get
            {
                return multiplier;
            }
        }
        // Events
        public delegate void PlayerEvent(PlayerCharacter player);
        public event PlayerEvent OnJump;
        public event PlayerEvent OnDuck;
        public event PlayerEvent OnLostShield;
        public event PlayerEvent OnCrash;
        public event PlayerEvent OnThrowShuriken;

        // Position, velocity and others
        Vertices vertices = new Vertices();
        float multiplier = 1;

        // Stats
        PlayerIndex owner;
        /// <summary>
        /// Rhythm-weighted distance since the last unshielded crash; it drives the multiplier.
        /// </summary>
        float distanceAlive = 0;
        uint crashes = 0;
        /// <summary>
        /// Timed states start at minus their duration, so start plus duration is 0 and the strict
        /// "&gt;" checks read false at time 0. The same holds for the other timed fields.
        /// </summary>
        long invincibleStart = -GameGlobals.InvincibilityDuration;
        bool invulnerabilityDueToCrash = false;
        long lastCrash = -6000;
        bool shielded = false;
        long lastPerfectRythm = -GameGlobals.PerfectRythmDuration;
        long lastRecoverConcentration = -GameGlobals.RecoverConcentrationDuration;
        uint pressedButtons = 0;
        float rythm = 1;
        float concentration = 1;
        long extraMultiplierStart = -GameGlobals.ExtraMultiplierDuration;

        // Player state machine
        PlayerCharacterState state = PlayerCharacterState.Running;
        /// <summary>
        /// Stage TotalTime at which the current jump or duck began.
        /// </summary>
        long actionStart = 0;

        public PlayerIndex Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Starts at the initial speed; Update then damps the speed toward the hazards manager's
        /// player speed.
        /// </summary>
        public PlayerCharacter(PlayerIndex owner) : base(GameGlobals.PlayerSize)
        {
            this.owner = owner;
            SetSpeed(GameGlobals.InitialPlayerSpeed);
        }
        #region Physics
        /// <summary>
        /// Gravity is ignored because SetYPos places the body vertically. Starting at half the
        /// player height puts its bottom at y 0. Dispose removes the body and geom added here.
        /// </summary>
        protected override void InitPhysics(Vector2 size)
        {
            base.InitPhysics(size);
            Body.IgnoreGravity = true;
            Body.Position = new Vector2(0, GameGlobals.PlayerSize.Y / 2);
            Engine.Physics.Add(Body);
            Engine.Physics.Add(Geom);
            Geom.OnCollision += OnCollision;
        }

        // Player collision management
        bool OnCollision(Geom g1, Geom g2, Barrage.FarseerPhysics.Collisions.ContactList contacts)
        {
            // Player with bonus
            Bonus bonus = g2.Tag as Bonus;
            if (bonus != null)
            {
                Stage.GotBonus(bonus);
                return true;
            }
            // Player with hazards
            Hazard haz = g2.Tag as Hazard;
            if (haz != null)
            {
                Stage.Crashed(haz);
                return true;
            }
            // Player with power up
            PowerUp p = g2.Tag as PowerUp;
            if (p != null)
            {
                Stage.GotPowerUp(p);
                return true;
            }
            return false;
        }
        #endregion

        #region Virtual methods

        /// <summary>
        /// Ignored while invincible. Otherwise crash invincibility starts even when a shield
        /// absorbs the hit, and in that case only the shield is lost. The rhythm and concentration
        /// losses are not clamped here; the next playable UpdateRythm clamps them to [0,1].
        /// </summary>
        public void Crashed()
        {
            if (IsInvincible) return;
            SetInvincible(true);
            if (Shielded)
            {
                shielded = false;
                if (OnLostShield != null) OnLostShield(this);
                return;
            }
            lastCrash = Stage.Timer.TotalTime;
            distanceAlive = 0;
            crashes++;
            rythm -= GameGlobals.CrashRythmLoss;
            concentration -= GameGlobals.CrashConcentrationLoss;
            if (AvatarNinja.Config.GameConfig.VibrationEnabled)
                Gamepad.Instance(owner).vibrateFor(0.6f, 0.6f, 500);
            if (OnCrash != null) OnCrash(this);
        }

        /// <summary>
        /// The flag picks which duration IsInvincible and InvincibleTimeLeft add to the start time.
        /// </summary>
        public void SetInvincible(bool dueToCrash)
        {
            invulnerabilityDueToCrash = dueToCrash;
            invincibleStart = Stage.Timer.TotalTime;
        }

        /// <summary>
        /// EndPowerUps also clears the shield, so this and the other Start/Set methods leave a
        /// single power-up active.
        /// </summary>
        public void SetShielded()
        {
            EndPowerUps();
            shielded = true;
        }

        public void StartPerfectRythm()
        {
            EndPowerUps();
            lastPerfectRythm = Stage.Timer.TotalTime;
        }

        public void StartRecoverConcentration()
        {
            EndPowerUps();
            lastRecoverConcentration = Stage.Timer.TotalTime;
        }

        /// <summary>
        /// Speed damping runs even outside playable states. Rhythm updates before the state
        /// machine, and the multiplier is computed afterwards, so it uses this frame's rhythm.
        /// </summary>
        public override void Update()
        {
            SetSpeed(GameMath.Damping(Speed, Stage.HazardsManager.PlayerSpeed, 0.8f, Stage.Timer.LastIntervalSeconds));
            if (Stage.IsInPlayableState)
            {
                UpdateRythm();
                long tt = Stage.Timer.TotalTime;
                switch (state)
                {
                    case PlayerCharacterState.Jumping:
                        // Ends jumping animation
                        if (tt - actionStart > GameGlobals.JumpTime)
                        {
                            EndJump();
                        }
                        // Continues jumping animation
                        else
                        {
                            // Progress is elapsed time over JumpTime, in (0, 1] until the jump
                            // ends.
                            SetJumpPosition((tt - actionStart) / (float)GameGlobals.JumpTime);
                        }
                        break;
                    
                    case PlayerCharacterState.Ducking:
                        // Starts jumping or
                        if (!UpdateJump())
                        {
                            // Ends ducking or.. Continue ducking
                            if (tt - actionStart > GameGlobals.DuckTime)
                            {
                                EndDuck();
                                UpdateDuck();
                            }
                        }
                        break;
                    
                    case PlayerCharacterState.Running:
                        UpdateActions();
                        break;
                }
                UpdateMultiplier();
                UpdateShuriken();
            }
            // Prevents rotation
            Body.Rotation = 0;
            Body.AngularVelocity = 0;

            base.Update();
        }

        /// <summary>
        /// Jump is checked first, so it wins when both buttons read as pressed.
        /// </summary>
        private void UpdateActions()
        {
            if (!UpdateJump())
            {
                UpdateDuck();
            }
        }

        public Vector2 CurrentSize 
        {
            get
            {
                return IsDuck ? GameGlobals.DuckPlayerSize : GameGlobals.PlayerSize;
            }
        }

        /// <summary>
        /// y is the bottom of the body; the centre sits half the current height above it, so the
        /// result depends on state through CurrentSize.
        /// </summary>
        void SetYPos(float y)
        {
            Body.Position = new Vector2(body.Position.X, y + CurrentSize.Y / 2);
        }

        /// <summary>
        /// Distance gains speed times frame seconds, weighted by a factor interpolated from 1 to
        /// RythmScoreMultiplierFactor by rhythm. The multiplier is then 1 + distanceAlive/500, so
        /// 250 gives 1.5, plus ExtraMultiplierBonus while that power-up lasts.
        /// </summary>
        void UpdateMultiplier()
        {
            distanceAlive += Speed * Stage.Timer.LastIntervalSeconds * GameMath.Interpolate(1f, GameGlobals.RythmScoreMultiplierFactor, Rythm);
            multiplier = 1 + distanceAlive / 50f * 0.1f;
            if (IsExtraMultiplier) multiplier += GameGlobals.ExtraMultiplierBonus;
        }

        /// <summary>
        /// On any Update where Controls reports Y, listeners are notified and then the stage is
        /// told of the throw.
        /// </summary>
        private void UpdateShuriken()
        {
            if (Controls.ButtonY(Owner))
            {
                if (OnThrowShuriken != null)
                    OnThrowShuriken(this);
                Stage.ShurikenThrown();
            }
        }
        /// <returns>True if is the first time this frame the character has jumped</returns>
        private bool UpdateJump()
        {
            // Leaving a duck first restores full size through EndDuck. The jump then starts from
            // ground level.
            if (state == PlayerCharacterState.Running || state == PlayerCharacterState.Ducking)
            {
                // Checks for button X press
                if (Gamepad.Instance(Owner).ButtonStatus(Buttons.X) || Controls.ButtonX(Owner))
                {
                    if (state == PlayerCharacterState.Ducking) EndDuck();
                    SetYPos(0);
                    state = PlayerCharacterState.Jumping;
                    actionStart = Stage.Timer.TotalTime;
                    if(OnJump != null) OnJump(this);
                    return true;
                }
            }
       
            return false;
        }

        /// <summary>
        /// Updates the position during the jumping animation
        /// </summary>
        /// <param name="progress">progress of [0,1]</param>
        void SetJumpPosition(float progress)
        {
            // The curve 1.2·sin(π·p) is capped at JumpHeight, which gives a flat top while
            // sin(π·p) ≥ 1/1.2, roughly for p between 0.31 and 0.69.
            SetYPos(Math.Min(
                GameGlobals.JumpHeight,
                1.2f * (float)Math.Sin(progress * Math.PI) * GameGlobals.JumpHeight));
        }

        /// <summary>
        /// Called when the jump animation ends
        /// </summary>
        void EndJump()
        {
            state = PlayerCharacterState.Running;
            SetYPos(0);
        }
         
        /// <returns>True if is the first time this frame the character has ducked</returns>
        private bool UpdateDuck()
        {
            // Only possible from Running. State is set before SetYPos, so CurrentSize already
            // returns the duck height when the centre is placed.
            if (state == PlayerCharacterState.Running)
            {
                // Checks for button B press
                if (Gamepad.Instance(Owner).ButtonStatus(Buttons.B) || Controls.ButtonB(Owner))
                {
                    Resize(GameGlobals.DuckPlayerSize);
                    state = PlayerCharacterState.Ducking;
                    actionStart = Stage.Timer.TotalTime;
                    SetYPos(0);
                    if (OnDuck != null) OnDuck(this);
                    return true;
                }
            }
            return false;
        }

        void EndDuck()
        {
            // State returns to Running before SetYPos, so the full height is used to recentre the
            // body.
            state = PlayerCharacterState.Running;
            Resize(GameGlobals.PlayerSize);
            SetYPos(0);
        }
        float RythmLossSpeed
        {
            get
            {
                // Blends the two loss speeds by concentration, so the concentration meter controls
                // how fast rhythm decays.
                return GameMath.Interpolate(
                    GameGlobals.MaxRythmLossSpeed,
                    GameGlobals.MinRythmLossSpeed,
                    concentration);
            }
        }
        /// <summary>
        /// Example: with rythm 0.5, a loss speed of 0.2 and a 0.05 s frame, rythm becomes 0.49
        /// before any A step is added, then it is clamped to [0,1]. Perfect rhythm skips the decay
        /// but still allows A steps.
        /// </summary>
        void UpdateRythm()
        {
            float newRythm;
            // PERFECT RYTHM CONDITIONS
            if (IsPerfectRythm)
            {
                newRythm = rythm;
            }
            else
            {
                newRythm = rythm - RythmLossSpeed * Stage.Timer.LastIntervalSeconds;
            }
            if(Controls.ButtonA(Owner))
            {
                this.pressedButtons++;
                newRythm += GameGlobals.RythmStepIncrease;
            }
            rythm = GameMath.Clamp(0f, 1f, newRythm);

            float newConcentration;
            if (IsRecoveringConcentration)
            {
                // During the recovery power-up concentration gains a fixed 0.05 per second in
                // place of ConcentrationRecoverSpeed.
                newConcentration = concentration + 0.05f * Stage.Timer.LastIntervalSeconds;
            }
            else
            {
                newConcentration = concentration + GameGlobals.ConcentrationRecoverSpeed * Stage.Timer.LastIntervalSeconds;
            }
            concentration = GameMath.Clamp(0f, 1f, newConcentration);
        }
        #endregion

        #region Extra multiplier
        public bool IsExtraMultiplier
        {
            get
            {
                return extraMultiplierStart + GameGlobals.ExtraMultiplierDuration > Stage.Timer.TotalTime;
            }
        }

        public long ExtraMultiplierTimeLeft
        {
            get
            {
                // Goes negative once the power-up has expired; the other TimeLeft getters behave
                // the same way.
                return extraMultiplierStart + GameGlobals.ExtraMultiplierDuration - Stage.Timer.TotalTime;
            }
        }

        public void SetExtraMultiplier()
        {
            EndPowerUps();
            extraMultiplierStart = Stage.Timer.TotalTime;
        }
        #endregion

        public override Vector3 WorldPosition
        {
            get
            {
                // Reports the feet point, the body centre minus half the current height, in stage
                // world coordinates.
                return Stage.WorldPosition(new Vector2(Position.X, Position.Y - CurrentSize.Y / 2));
            }
        }

        private void EndPowerUps()
        {
            // Resets the timers to the same "never started" values as the field initialisers.
            // Invincibility is left unchanged.
            extraMultiplierStart = -GameGlobals.ExtraMultiplierDuration;
            lastRecoverConcentration = -GameGlobals.RecoverConcentrationDuration;
            lastPerfectRythm = -GameGlobals.PerfectRythmDuration;
            shielded = false;
        }

        public void Disable()
        {
            Gamepad.Instance(owner).setVibration(0);
        }

        /// <summary>
        /// Clears the event handlers so subscribers are no longer referenced, and removes the
        /// physics objects that InitPhysics added.
        /// </summary>
        public override void Dispose()
        {
            OnJump = null;
            OnDuck = null;
            OnLostShield = null;
            OnCrash = null;
            OnThrowShuriken = null;
            Engine.Physics.Remove(Body);
            Engine.Physics.Remove(Geom);
            base.Dispose();
        }

        #region Getters

        public long LastCrash
        {
            get { return lastCrash; }
        }
        public uint Crashes
        {
            get { return crashes; }
        }
        public bool IsInvincible
        {
            get { return invincibleStart + (invulnerabilityDueToCrash ? GameGlobals.CrashInvincibilityDuration : GameGlobals.InvincibilityDuration) > Stage.Timer.TotalTime; }
        }

        public long InvincibleTimeLeft
        {
            get { return invincibleStart + (invulnerabilityDueToCrash ? GameGlobals.CrashInvincibilityDuration : GameGlobals.InvincibilityDuration) - Stage.Timer.TotalTime; }
        }

        public bool InvulnerabilityDueToCrash
        {
            get { return invulnerabilityDueToCrash; }
        }
        public long LastPerfectRythm
        {
            get { return lastPerfectRythm; }
        }
        public bool IsPerfectRythm
        {
            get { return lastPerfectRythm + GameGlobals.PerfectRythmDuration > Stage.Timer.TotalTime; }
        }

        public long PerfectRythmTimeLeft
        {
            get { return lastPerfectRythm + GameGlobals.PerfectRythmDuration - Stage.Timer.TotalTime; }
        }
        public long LastRecoverConcentration
        {
            get { return lastRecoverConcentration; }
        }
        public bool IsRecoveringConcentration
        {
            get { return lastRecoverConcentration + GameGlobals.RecoverConcentrationDuration > Stage.Timer.TotalTime; }
        }

        public long RecoverConcentrationTimeLeft
        {
            get { return lastRecoverConcentration + GameGlobals.RecoverConcentrationDuration - Stage.Timer.TotalTime; }
        }
        public bool Shielded
        {
            get { return shielded; }
        }
        /// <summary>
        /// True when rhythm is at or below half.
        /// </summary>
        public bool IsInDanger { get { return rythm <= 0.5f; } }
        public uint PressedButtons
        {
            // Counts A presses seen by UpdateRythm during playable frames.
            get { return pressedButtons; }
        }
        public float Rythm
        {
            get { return rythm; }
        }
        public float Concentration
        {
            get { return concentration; }
        }
        public bool IsDuck
        {
            get { return state == PlayerCharacterState.Ducking; }
        }
        public PlayerCharacterState State
        {
            get { return state; }
        }
        public bool IsJumping
        {
            get { return state == PlayerCharacterState.Jumping; }
        }
        public bool IsRunning
        {
            get { return state == PlayerCharacterState.Running; }
        }
        
        #endregion
    }
}

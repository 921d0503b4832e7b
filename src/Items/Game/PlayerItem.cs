/*
 * Presentation node for the player character. It subscribes to the player and stage events and
 * answers each one with sound and particle bursts. On every update it moves itself and its avatar
 * to the player's logical position and drives the continuous effects: water spray, the
 * running-on-water loop and the power-up aura. The node sits at the player's X/Z at height zero,
 * and only the child avatar is raised to the player's Y, so effects attached directly to the node
 * stay at water level. Dispose must undo every subscription made in the constructor.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Textures;
using Barrage.Items;
using Barrage.GUI.Controls;
using Barrage.Global;
using Barrage.Meshes.Text;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Items.Game
{
    class PlayerItem : Barrage.Elements.Node
    {
        //Logic
        private Logic.Stage stage;
        /// <summary>
        /// Cached from stage.PlayerCharacter in the constructor. Dispose also uses it to
        /// unsubscribe, and then clears it to null.
        /// </summary>
        private Logic.Entities.PlayerCharacter player;

        //Components (particles, audios)
        private Barrage.Items.ParticleEmitter jumpEmitter, coinTakenEmitter, crashEmitter, shurikenEmitter, smallShurikenEmitter, waterEmitter;
        private Barrage.Audios.PooledAudio jumpAudio, coinAudio;
        private Barrage.Audios.SimpleAudio lostShieldAudio;
        private Barrage.Audios.SimpleAudio runWaterAudio;
        private Barrage.Audios.PooledAudio slideAudio;
        private Barrage.Audios.GroupedAudio shurikenHitAudio;
        private Barrage.Audios.PooledAudio shurikenThrowAudio;
        private Barrage.Audios.GroupedAudio crashAudio;

        /// <summary>
        /// Moved only vertically in DoUpdate. Its horizontal placement comes from this node.
        /// </summary>
        private AvatarItem avatar;
        private ParticleEmitter powerupTaken, powerupEffect;

        public PlayerItem(Logic.Stage stage)
            : base()
        {
            this.stage = stage;
            this.player = stage.PlayerCharacter;

            this.avatar = new AvatarItem(stage);
            this.addElement(this.avatar);

            // Every emitter starts with birthRate 0. The water spray and the power-up aura get a
            // rate in DoUpdate; the others produce particles only through explicit Emit calls in
            // the event handlers.
            this.jumpEmitter = new ParticleEmitter(TextureManager.Textures["WaterSpark"], 96);
            this.jumpEmitter.birthRate = 0;
            this.jumpEmitter.baseColor = Vector3.One;
            this.jumpEmitter.baseSize = 120f;
            this.jumpEmitter.baseSpeed = new Vector3(0, 0, 0);
            this.jumpEmitter.colorVariation = Vector3.Zero;
            this.jumpEmitter.gravity = new Vector3(0, -3f, 0f);
            this.jumpEmitter.lifespan = 0.6f;
            this.jumpEmitter.linearSizeVariation = 1000f;
            this.jumpEmitter.quadraticSizeVariation = 0;
            this.jumpEmitter.randomColor = Vector3.Zero;
            this.jumpEmitter.randomOrigin = new Vector3(0.5f, 0.25f, 0.5f);
            this.jumpEmitter.randomSize = 50f;
            this.jumpEmitter.randomSpeed = new Vector3(2f, 0f, 2f);
            // Attached to the node, so the splash for jumps and ducks appears 0.3 above the water
            // plane rather than at the avatar's height.
            this.jumpEmitter.WorldTransform = false;
            this.jumpEmitter.Motion.Translation = new Vector3(0f, 0.3f, 0f);
            this.jumpEmitter.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];
            this.addElement(this.jumpEmitter);

            this.coinTakenEmitter = new ParticleEmitter(TextureManager.Textures["CoinTaken"], 8);
            this.coinTakenEmitter.birthRate = 0;
            this.coinTakenEmitter.lifespan = 0.5f;
            this.coinTakenEmitter.baseColor = Vector3.One;
            this.coinTakenEmitter.baseSize = 140f;
            this.coinTakenEmitter.baseSpeed = new Vector3(0, 2f, 0f);
            this.coinTakenEmitter.randomSpeed = new Vector3(0f, 0f, 0);
            // The only emitter with WorldTransform enabled. OnBonus feeds it the bonus's world
            // position.
            this.coinTakenEmitter.WorldTransform = true;
            this.coinTakenEmitter.linearSizeVariation = 0f;
            this.coinTakenEmitter.quadraticSizeVariation = 0;
            this.addElement(this.coinTakenEmitter);

            this.crashEmitter = new ParticleEmitter(TextureManager.Textures["NinjaCloud"], 64);
            this.crashEmitter.birthRate = 0;
            this.crashEmitter.lifespan = 0.8f;
            // These colour components are far above 1, unlike the other emitters. They are left
            // exactly as set.
            this.crashEmitter.baseColor = new Vector3(150, 30, 0);
            this.crashEmitter.baseSize = 200f;
            this.crashEmitter.baseSpeed = Vector3.Zero;
            this.crashEmitter.randomSpeed = new Vector3(0.3f, 0.2f, 0.2f);
            this.crashEmitter.WorldTransform = false;
            this.crashEmitter.linearSizeVariation = 400f;
            this.crashEmitter.quadraticSizeVariation = 0;
            this.crashEmitter.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];
            this.addElement(this.crashEmitter);

            // Takes its colour per pickup in OnPowerUp before bursting 16 particles.
            this.powerupTaken = new ParticleEmitter(TextureManager.Textures["NinjaCloud"], 64);
            this.powerupTaken.birthRate = 0;
            this.powerupTaken.lifespan = 0.8f;
            this.powerupTaken.baseColor = Vector3.One;
            this.powerupTaken.baseSize = 400f;
            this.powerupTaken.baseSpeed = Vector3.Zero;
            this.powerupTaken.randomSpeed = new Vector3(0.3f, 0.2f, 0.2f);
            this.powerupTaken.WorldTransform = false;
            this.powerupTaken.linearSizeVariation = 400f;
            this.powerupTaken.quadraticSizeVariation = 0;
            this.powerupTaken.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];
            this.addElement(this.powerupTaken);

            // The aura that DoUpdate keeps emitting while any power-up state is active. Its colour
            // is copied from powerupTaken or set to red by OnCrash.
            this.powerupEffect = new ParticleEmitter(TextureManager.Textures["NinjaCloud"], 64);
            this.powerupEffect.birthRate = 0;
            this.powerupEffect.lifespan = 0.7f;
            this.powerupEffect.baseColor = Vector3.One;
            this.powerupEffect.baseSize = 400f;
            this.powerupEffect.baseSpeed = new Vector3(-3f, 0f, 0f);
            this.powerupEffect.randomSpeed = new Vector3(0.3f, 0f, 0f);
            this.powerupEffect.WorldTransform = false;
            this.powerupEffect.linearSizeVariation = -300f;
            this.powerupEffect.quadraticSizeVariation = 0;
            this.powerupEffect.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];

            // The aura is parented to an extra node raised to half the player's height, so it
            // centres on the body at water level. Its spawn area is spread by 0.3 of the player's
            // height.
            this.powerupEffect.randomOrigin = new Vector3(0f, 0.3f * player.Size.Y, 0.2f);
            Barrage.Elements.Node powerupNode = new Barrage.Elements.Node();
            powerupNode.Motion.Translation = new Vector3(-0.2f, player.Size.Y / 2, 0f);
            powerupNode.addElement(this.powerupEffect);
            this.addElement(powerupNode);

            this.smallShurikenEmitter = new ParticleEmitter(TextureManager.Textures["Shuriken"], 16);
            this.smallShurikenEmitter.birthRate = 0;
            this.smallShurikenEmitter.lifespan = 0.3f;
            this.smallShurikenEmitter.baseColor = Vector3.One;
            this.smallShurikenEmitter.baseSize = 150f;
            this.smallShurikenEmitter.baseSpeed = new Vector3(6, 0, 0);
            this.smallShurikenEmitter.gravity = new Vector3(0, 0, 0);
            this.smallShurikenEmitter.randomSpeed = new Vector3(2, 0, 0);
            this.smallShurikenEmitter.randomSize = 0f;
            this.smallShurikenEmitter.linearSizeVariation = 0f;
            this.smallShurikenEmitter.colorVariation = new Vector3(0);
            this.smallShurikenEmitter.quadraticSizeVariation = 0;
            this.smallShurikenEmitter.randomOrigin = new Vector3(0f, 0f, 0);
            this.smallShurikenEmitter.WorldTransform = false;
            // The small and large shuriken emitters sit near the front of the player at mid
            // height. OnShuriken fires one large and five small ones together.
            this.smallShurikenEmitter.Motion.Translation = new Vector3(player.Size.X * 0.45f, player.Size.Y * 0.5f, 0f);
            this.smallShurikenEmitter.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];
            this.addElement(this.smallShurikenEmitter);

            this.shurikenEmitter = new ParticleEmitter(TextureManager.Textures["Shuriken"], 8);
            this.shurikenEmitter.birthRate = 0;
            this.shurikenEmitter.lifespan = 0.25f;
            this.shurikenEmitter.baseColor = Vector3.One;
            this.shurikenEmitter.baseSize = 200f;
            this.shurikenEmitter.baseSpeed = new Vector3(8f, 0f, 0f);
            this.shurikenEmitter.gravity = new Vector3(4, 0, 0);
            this.shurikenEmitter.randomSpeed = Vector3.Zero;
            this.shurikenEmitter.randomSize = 0f;
            this.shurikenEmitter.linearSizeVariation = 0f;
            this.shurikenEmitter.quadraticSizeVariation = 0;
            this.shurikenEmitter.randomOrigin = new Vector3(0, 0.2f, 0f);
            this.shurikenEmitter.WorldTransform = false;
            this.shurikenEmitter.Motion.Translation = new Vector3(player.Size.X * 0.5f, player.Size.Y * 0.5f, 0f);
            this.shurikenEmitter.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["NinjaCloud"];
            this.addElement(this.shurikenEmitter);

            // Up to 500 particles at a continuous rate of 200 while running. Its upward speed is
            // retuned every update from the player's speed.
            this.waterEmitter = new ParticleEmitter(TextureManager.Textures["WaterSpark"], 500);
            this.waterEmitter.birthRate = 0.0f;
            this.waterEmitter.lifespan = 1.6f;
            this.waterEmitter.baseColor = Vector3.One;
            this.waterEmitter.baseSize = 20f;
            this.waterEmitter.baseSpeed = new Vector3(-3.5f, 2f, 0f);
            this.waterEmitter.gravity = new Vector3(0, -1.5f, 0f);
            this.waterEmitter.randomSpeed = new Vector3(0.5f, 1f, 1f);
            this.waterEmitter.randomColor = Vector3.Zero;
            this.waterEmitter.randomSize = 0f;
            this.waterEmitter.linearSizeVariation = 250f;
            this.waterEmitter.colorVariation = new Vector3(-0.1f);
            this.waterEmitter.quadraticSizeVariation = 0;
            this.waterEmitter.randomOrigin = new Vector3(player.Size.X * 0.25f, 0, 0);
            this.waterEmitter.WorldTransform = false;
            this.waterEmitter.Motion.Translation = new Vector3(-player.Size.X * 0.25f, player.Size.Y * 0.05f, 0f);
            this.waterEmitter.Mesh.Shader = Barrage.Shaders.ShaderManager.Shaders["AlphaParticle"];
            this.addElement(this.waterEmitter);

            // The loop starts silent and never stops. DoUpdate fades the volume in and out instead
            // of restarting the sound.
            this.runWaterAudio = new Barrage.Audios.SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["RunOnWater"]);
            this.runWaterAudio.Loop = true;
            this.runWaterAudio.Volume = 0f;
            this.runWaterAudio.Start();

            this.coinAudio = new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Coin"], 5);
            this.jumpAudio = new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Jump"], 2);
            this.crashAudio = new Barrage.Audios.GroupedAudio();
            this.crashAudio.AutoRandom = true;
            this.crashAudio.AddAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Crash1"]);
            this.crashAudio.AddAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Crash2"]);
            this.slideAudio = new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Slide"], 2);
            this.shurikenThrowAudio = new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["ShurikenThrow"], 4);
            this.shurikenHitAudio = new Barrage.Audios.GroupedAudio();
            this.shurikenHitAudio.AutoRandom = true;
            this.shurikenHitAudio.AddAudio(new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Shuriken1"], 3));
            this.shurikenHitAudio.AddAudio(new Barrage.Audios.PooledAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Shuriken2"], 3));
            this.lostShieldAudio = new Barrage.Audios.SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["ShieldStop"]);

            // Handlers are attached here and removed in Dispose by equal delegates over the same
            // methods. An added subscription must get a matching removal there.
            this.player.OnJump += new Logic.Entities.PlayerCharacter.PlayerEvent(OnJump);
            this.player.OnCrash += new Logic.Entities.PlayerCharacter.PlayerEvent(OnCrash);
            this.player.OnLostShield += new Logic.Entities.PlayerCharacter.PlayerEvent(OnLostShield);
            this.player.OnThrowShuriken += new Logic.Entities.PlayerCharacter.PlayerEvent(OnShuriken);
            this.player.OnDuck += new Logic.Entities.PlayerCharacter.PlayerEvent(OnDuck);
            this.stage.OnBonus += new Logic.Stage.BonusHandler(OnBonus);
            this.stage.OnShurikenHit += new Logic.Stage.HazardHandler(OnShurikenHit);
            this.stage.OnPowerUp += new Logic.Stage.PowerUpHandler(OnPowerUp);

        }

        /// <summary>
        /// The colours are red for invulnerability, cyan for shield, green for perfect rhythm,
        /// violet for the extra multiplier, and white for recover-concentration and None.
        /// </summary>
        private void OnPowerUp(Logic.Stage s, PowerUp p)
        {
            //Particles
            if (p.PowerUpType == PowerUpType.ExtraMultiplier)
                this.powerupTaken.baseColor = new Vector3(0.7f, 0.5f, 0.85f);
            else if (p.PowerUpType == PowerUpType.Invulnerability)
                this.powerupTaken.baseColor = new Vector3(0.9f, 0, 0);
            else if (p.PowerUpType == PowerUpType.Shield)
                this.powerupTaken.baseColor = new Vector3(0, 1f, 1f);
            else if (p.PowerUpType == PowerUpType.PerfectRythm)
                this.powerupTaken.baseColor = new Vector3(0, 1f, 0);
            else if (p.PowerUpType == PowerUpType.RecoverConcentration)
                this.powerupTaken.baseColor = Vector3.One;
            else if (p.PowerUpType == Logic.Entities.PowerUpType.None)
                this.powerupTaken.baseColor = Vector3.One;

            // A None pickup still bursts white particles but leaves the aura colour as it was.
            if (p.PowerUpType != PowerUpType.None)
                this.powerupEffect.baseColor = this.powerupTaken.baseColor;

            // Sixteen puffs spread ±0.5 on X and ±0.7 around the player's mid height. For a player
            // 2 tall standing at Y 0, the Y values fall between 0.3 and 1.7.
            for (int x = 0; x < 16; x++)
                this.powerupTaken.Emit(new Vector3(GameMath.Random.NextFloat(-0.5f, 0.5f), player.WorldPosition.Y + player.Size.Y * 0.5f + GameMath.Random.NextFloat(-0.7f, 0.7f), 0));
        }

        private void OnLostShield(Logic.Entities.PlayerCharacter player)
        {
            // The shield, shuriken, slide, jump and crash sounds all get a random speed from 0.8
            // to 1.2, which varies the pitch of repeated plays.
            this.lostShieldAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.lostShieldAudio.Start();
        }

        private void OnShurikenHit(Logic.Stage s, Logic.Entities.Hazard h)
        {
            this.shurikenHitAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.shurikenHitAudio.Start();
        }

        private void OnShuriken(Logic.Entities.PlayerCharacter player)
        {
            this.shurikenThrowAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.shurikenThrowAudio.Start();

            // The emit positions carry only the player's height, since the emitters already follow
            // the node horizontally.
            this.shurikenEmitter.Emit(new Vector3(0f, player.WorldPosition.Y, 0f));
            for (int x = 0; x < 5; x++)
                this.smallShurikenEmitter.Emit(new Vector3(0f, player.WorldPosition.Y, 0f));
        }

        private void OnBonus(Logic.Stage stage, Logic.Entities.Bonus bonus)
        {
            // Special bonuses play the coin sound 1.5 times faster. Volume is reset to 0.5 each
            // time.
            this.coinAudio.Speed = (bonus.IsSpecial ? 1.5f : 1.0f);
            this.coinAudio.Volume = 0.5f;
            this.coinAudio.Start();
            // Shifted back by half the player's width from the bonus's world position.
            this.coinTakenEmitter.Emit(bonus.WorldPosition - new Vector3(player.Size.X * 0.5f, 0f, 0f));
        }

        private void OnDuck(Logic.Entities.PlayerCharacter player)
        {
            this.slideAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.slideAudio.Start();

            // Ducking reuses the jump splash with the same 32-particle burst, but plays the slide
            // sound.
            for (int x = 0; x < 32; x++)
                jumpEmitter.Emit();
        }

        private void OnJump(Logic.Entities.PlayerCharacter player)
        {
            this.jumpAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.jumpAudio.Start();

            for (int x = 0; x < 32; x++)
                jumpEmitter.Emit();
        }

        private void OnCrash(Logic.Entities.PlayerCharacter player)
        {
            this.crashAudio.Speed = GameMath.Random.NextFloat(0.8f, 1.2f);
            this.crashAudio.Start();

            // Same spread as the power-up burst but ±0.4 on X, with the crash emitter's large
            // colour values.
            for (int x = 0; x < 16; x++)
                crashEmitter.Emit(new Vector3(GameMath.Random.NextFloat(-0.4f, 0.4f), player.WorldPosition.Y + player.Size.Y * 0.5f + GameMath.Random.NextFloat(-0.7f, 0.7f), 0));

            // The aura is recoloured only while it isn't emitting, so an active power-up keeps its
            // colour. The red stays until a later pickup of a type other than None overwrites it.
            if (this.powerupEffect.birthRate == 0) this.powerupEffect.baseColor = new Vector3(0.9f, 0, 0);
        }

        protected override void DoUpdate()
        {
            // Spray runs while the player is ducking or running in an active, unfinished stage. It
            // is off while jumping, paused or finished.
            if (!stage.IsPaused && !stage.IsFinished &&
                (player.IsDuck || player.IsRunning))
                this.waterEmitter.birthRate = 200;
            else
                this.waterEmitter.birthRate = 0;

            // The target upward speed grows with player speed: speed 2 gives 0.5, and speed 10
            // gives 1.5. Each update closes 10% of the gap, so changes blend in over several
            // frames.
            this.waterEmitter.baseSpeed = Vector3.Lerp(this.waterEmitter.baseSpeed, new Vector3(-3.5f, 0.5f + (player.Speed - 2f) * 1.0f /8f, 0), 0.1f);
            // Fades toward full volume only while running in a playable state, and toward silence
            // otherwise, through GameMath.Damping.
            this.runWaterAudio.Volume = GameMath.Damping(this.runWaterAudio.Volume, (stage.IsInPlayableState && player.IsRunning ? 1 : 0), 0.8f);
            // The pitch target rises 0.05 per hazard level, so level 4 gives 1.2. GameMath.Clamp
            // keeps the result within 0.5–1.5, so levels beyond 10 reach the top.
            this.runWaterAudio.Speed = GameMath.Clamp(0.5f, 1.5f, GameMath.Damping(this.runWaterAudio.Speed, 1f + 0.05f * stage.HazardsManager.CurrentLevel, 0.8f));
            Vector3 position = this.player.WorldPosition;
            // Height is split off here. The node stays on the water plane, and the avatar child
            // alone carries the player's Y.
            this.motion.Translation = new Vector3(position.X, 0, position.Z);
            this.avatar.Motion.Translation = new Vector3(0, position.Y, 0);

            // Any of the five power-up states keeps the aura emitting at 30. Pausing or finishing
            // the stage stops it.
            if (!stage.IsPaused && !stage.IsFinished && (this.player.IsExtraMultiplier || this.player.IsInvincible || this.player.Shielded || this.player.IsPerfectRythm || this.player.IsRecoveringConcentration))
                this.powerupEffect.birthRate = 30;
            else
                this.powerupEffect.birthRate = 0;

            base.DoUpdate();
        }

        /// <summary>
        /// The null checks and reassignments make a second Dispose call skip every block.
        /// Unsubscribing first keeps late events from reaching disposed audio.
        /// </summary>
        public override void Dispose()
        {
            if (player != null)
            {
                this.player.OnJump -= new Logic.Entities.PlayerCharacter.PlayerEvent(OnJump);
                this.player.OnCrash -= new Logic.Entities.PlayerCharacter.PlayerEvent(OnCrash);
                this.player.OnLostShield -= new Logic.Entities.PlayerCharacter.PlayerEvent(OnLostShield);
                this.player.OnThrowShuriken -= new Logic.Entities.PlayerCharacter.PlayerEvent(OnShuriken);
                this.player.OnDuck -= new Logic.Entities.PlayerCharacter.PlayerEvent(OnDuck);
                player = null;
            }

            if (stage != null)
            {
                this.stage.OnBonus -= new Logic.Stage.BonusHandler(OnBonus);
                this.stage.OnShurikenHit -= new Logic.Stage.HazardHandler(OnShurikenHit);
                stage.OnPowerUp -= new Logic.Stage.PowerUpHandler(OnPowerUp);
                stage = null;
            }

            if (coinAudio != null)
            {
                coinAudio.Dispose();
                coinAudio = null;
            }

            if (crashAudio != null)
            {
                crashAudio.Dispose();
                crashAudio = null;
            }

            if (jumpAudio != null)
            {
                jumpAudio.Dispose();
                jumpAudio = null;
            }

            if (shurikenThrowAudio != null)
            {
                shurikenThrowAudio.Dispose();
                shurikenThrowAudio = null;
            }

            if (shurikenHitAudio != null)
            {
                shurikenHitAudio.Dispose();
                shurikenHitAudio = null;
            }

            if (runWaterAudio != null)
            {
                this.runWaterAudio.Dispose();
                this.runWaterAudio = null;
            }

            if (slideAudio != null)
            {
                this.slideAudio.Dispose();
                this.slideAudio = null;
            }

            if (lostShieldAudio != null)
            {
                this.lostShieldAudio.Dispose();
                this.lostShieldAudio = null;
            }
                        
            base.Dispose();
        }
    }
}

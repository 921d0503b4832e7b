using System;

using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic
{
    // Globals for avatarninja
    internal static class GameGlobals
    {
        #region Scoring

        // Min multiplier = 1
        // Max multiplier = 10

        // 5 points per second 
        // Extra for each distance = speed * multiplier
        // Bonus points per mult

        // Bonus points
        public static uint SpecialBonus = 300;
        /// <summary>
        /// These are static and not const, so they can be changed at run time.
        /// </summary>
        public static uint StandardBonus = 100;

        // Multiplier increment on mis-rhythm
        public const float RythmScoreMultiplierFactor = 1.5f;

        #endregion

        #region Rythm
        
        // Rythm in [0, 1]
        // Increase: +2% per bonus

        // Decrease: speed = map(speed, 0.04 at 15m/s, 0.1 at 5m/s);

        #region Rythm Gains

        // Rythm Increase
        public const float RythmStepIncrease = 0.02f;

        #endregion

        #region Rythm Losses

        // Max Speed
        public const float MaxRythmLossSpeed = 0.1f;

        // Min Speed
        public const float MinRythmLossSpeed = 0.04f;

        #endregion

        #endregion

        #region Bonuses

        public static readonly Vector2 BonusSize = new Vector2( 0.5f, 0.5f );

        #region Status Effects

        // Crash loses 33% of rythm
        public const float CrashRythmLoss = 0.33f;

        // Crashloses 25% of Concentration
        public const float CrashConcentrationLoss = 0.25f;

        // Concentration Recover Speed 
        public const float ConcentrationRecoverSpeed = 0.0125f;

        #endregion
        #endregion

        #region PowerUps

        // Size
        public static readonly Vector2 PowerUpSize = new Vector2( 0.5f, 0.5f );

        // Power Ups and their duration

        // Extra score points
        public const uint ExtraScoreBonus = 250000; 
        
        // 6s
        public const uint InvincibilityDuration = 6000; // 6000ms = 6s
        
        // 15s
        public const uint PerfectRythmDuration = 15000; // 15000ms = 15s

        // 20s
		public const uint RecoverConcentrationDuration = 20000; // 20000ms = 20s

        // Score multiplier bonus for 15s
        public const float ExtraMultiplierBonus = 5f;
        public const uint ExtraMultiplierDuration = 15000; // 15000ms = 15s

        #endregion

        #region Hazards

        // Heights
        public const float PowerUpHeight = 2f;

        public const float HighBonusHeight = 2f;
        public const float LowBonusHeight = 0.5f;

        public const float HighHazardHeight = 1.25f;
        public const float LowHazardHeight = 0f;

        public const float WallHeight = 1f;

        // Jumping
        public const uint JumpTime = 600; // ms
        /// <summary>
        /// The jump lasts JumpTime ms and reaches JumpHeight, which clears LowHazardHeight plus the
        /// LowHazardSize height of 0.5.
        /// </summary>
        public const float JumpHeight = 0.85f;

        // Ducking
        public const uint DuckTime = 600; // ms

        // Shurikens
        public const float ShurikenRange = 12f;

        // Crash
        public const uint CrashInvincibilityDuration = 2000; // ms

        #endregion

        #region Avatar Size

        // Size for physically manageable items
        public static readonly Vector2 DuckPlayerSize = new Vector2( 0.6f, 0.8f );
        /// <summary>
        /// Ducking lowers the height from 1.7 to 0.8, below HighHazardHeight at 1.25.
        /// </summary>
        public static readonly Vector2 PlayerSize = new Vector2( 0.6f, 1.7f );

        public static readonly Vector2 HighHazardSize = new Vector2( 1f, 0.5f );
        public static readonly Vector2 LowHazardSize = new Vector2( 1f, 0.5f );
        public static readonly Vector2 WallSize = new Vector2( 0.5f, 2f );

        #endregion

        #region Game speed and Trial
        // Start
        public const float InitialPlayerSpeed = 5f; // 5m/s = 18kmph

        // Trial level limit
        public const uint TRIAL_MAX_LEVEL = 6;
        #endregion


        #region Spawning Hazards

        // Range to start spawning a pattern
        public const float PatternSpawnDistance = 15f;

        // Range to remove off-screen entities
        public const float EntityRemoveDistance = 5f;

        #endregion
    }
}

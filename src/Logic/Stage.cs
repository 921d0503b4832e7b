using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Barrage;
using Barrage.Global;
using Barrage.GameUtils.Logic;

namespace AvatarNinja.Logic
{
    // Class for a generic Stage
    internal class Stage : IDisposable
    {
        // State management
        private StageState state = StageState.Created;
        public StageState StageState { get { return state; } }
        public bool IsInPlayableState { get { return state == StageState.Playing; } }

        // Events
        public delegate void StageHandler(Stage s);
        public delegate void BonusHandler(Stage s, Entities.Bonus b);
        public delegate void PowerUpHandler(Stage s, Entities.PowerUp p);
        public delegate void ScoreHandler(Stage s, uint extraScore);
        public delegate void HazardHandler(Stage s, Entities.Hazard h);

        public event StageHandler OnStageStart;
        public event StageHandler OnLevelPassed;
        public event BonusHandler OnBonus;
        public event PowerUpHandler OnPowerUp;
        public event HazardHandler OnShurikenHit;
        public event ScoreHandler OnBonusScore;
        public event ScoreHandler OnExtraScore;
        public event HazardHandler OnCrash;

        // Elements in the game
        Entities.PlayerCharacter playerCharacter;
        public Entities.PlayerCharacter PlayerCharacter { get { return playerCharacter; } }
        HazardsManager hazardsManager;
        public HazardsManager HazardsManager { get { return hazardsManager; } }
        #region Entity lists and properties
        private List<Entities.Bonus> bonuses = new List<Entities.Bonus>();
        public List<Entities.Bonus> Bonuses { get { return bonuses; } }

        private List<Entities.Hazard> hazards = new List<Entities.Hazard>(10);
        public List<Entities.Hazard> Hazards { get { return hazards; } }

        private List<Entities.PowerUp> powerUps = new List<Entities.PowerUp>(5);
        public List<Entities.PowerUp> PowerUps { get { return powerUps; } }
        #endregion

        // Timing related objects
        Timer stageTimer = new Timer();
        public Timer Timer { get { return stageTimer; } }

        const long StageStartCountdown = 3000;
        long countdownStart;
        /// <summary>
        /// Time left before StartStage runs, in ms; it goes negative once the 3000 ms countdown has
        /// run out, e.g. started at 1000 and now 4500 gives -500.
        /// </summary>
        public long CountdownTimeLeft { get { return countdownStart + StageStartCountdown - Timer.TotalTime; } }

        // World positions of elements
        float advancedDistance = 0f;
        public float AdvancedDistance { get { return advancedDistance; } }

        float currentWidth;
        public float CurrentWidth { get { return currentWidth; } }

        // Lists for remove-iterate-add lists
        List<Entities.Hazard> removePendingHazards = new List<Entities.Hazard>(20);
        List<Entities.Bonus> removePendingBonus = new List<Entities.Bonus>(10);
        List<Entities.PowerUp> removePendingPowerUps = new List<Entities.PowerUp>(5);

        public Stage()
        {
            // Remove gravity
            Engine.Physics.Gravity = new Vector2(0, 0);

            // Set pool capacities
            Pool<Entities.Hazard>.SetCapacity(50);
            Pool<Entities.Bonus>.SetCapacity(50);
        }

        // Adds a PC to the start of the Stage
        public void AddPlayerCharacter(Microsoft.Xna.Framework.PlayerIndex owner)
        {
            // Add PC into the world
            playerCharacter = new Entities.PlayerCharacter(owner);
            playerCharacter.SetStage(this);
        }

        // Method to start a game
        public void StartGame()
        {
            state = StageState.Starting;
            countdownStart = stageTimer.CurrentTotalTime;
        }

        // Method to start the stage (only use when the game starts)
        public void StartStage()
        {
            state = StageState.Playing;
            // Patterns spawn from currentWidth onward, so starting it at the player's current X
            // keeps the first pattern ahead of where the avatar already stands.
            currentWidth = AdvancedDistance;
            // The timer is reset here, so Timer.TotalTime counts from the start of play and not
            // from the start of the countdown.
            stageTimer.Reset();
            stageTimer.Resume();
            // hazardsManager must be set through SetHazardsManager before the countdown ends, or
            // this call throws.
            hazardsManager.Start();

            // Raise the Stage start event
            if (OnStageStart != null)
                OnStageStart(this);
        }

        // Pauses the stage
        public void Pause()
        {
            if (state != StageState.Playing)
                return;

            stageTimer.Pause();
            state = StageState.Paused;
            playerCharacter.Disable();
        }

        // Resumes a stage from pause
        public void Resume()
        {
            if (state != StageState.Paused)
                return;

            stageTimer.Resume();
            state = StageState.Playing;
        }

        // State checkup methods
        public bool IsPaused { get { return state == StageState.Paused; } }
        public bool IsFinished { get { return state == StageState.Finished; } }

        // Update method
        public void Update()
        {
            // A paused stage does not clock its timer, so pause time is left out of the stage
            // time.
            if (state != StageState.Paused)
                stageTimer.Clock();

            // Removals queued during the last frame, by collisions, shurikens or the off-screen
            // check, are applied here before anything iterates the lists again.
            RemovePendingEntities();

            switch (StageState)
            {
                // Nothing to do
                default:
                    return;

                // Elements keep updating during the countdown so the avatar is already animated
                // while the countdown runs.
                case StageState.Starting:       // Countdown
                    // Start the actual game after the countdown
                    if (CountdownTimeLeft <= 0)
                        StartStage();

                    UpdateElements();
                    break; 

                case StageState.Playing:        // A normal game
                    UpdateElements();
                    break;

                case StageState.Finished:       // A finished Stage
                case StageState.Paused:         // A paused Stage
                    playerCharacter.Disable();    // Disable the selected movement action
                    break;
            }
        }

        // Called when the level has passed
        void OnLevelUp()
        {
            if (OnLevelPassed != null)
                OnLevelPassed(this);
        }

        // Updates all the elements in the stage
        void UpdateElements()
        {
            // Update the player's info
            UpdateCharacter();

            // Check for off-screen entities to recycle them
            CheckEntityRemoval();

            // Update the hazard controller
            if (hazardsManager != null)
                hazardsManager.Update();
        }

        // Updates the player info
        void UpdateCharacter()
        {
            playerCharacter.Update();

            // Stage progress is the avatar's X position, and HazardsManager uses it to decide on
            // spawning and level ends.
            advancedDistance = playerCharacter.Position.X;
        }

        // Stage has finished
        public void FinishStage()
        {
            state = StageState.Finished;
            stageTimer.Pause();
            playerCharacter.Disable();
        }

        // A shuriken has been thrown !
        public void ShurikenThrown()
        {
            // Only the first wall in range is hit, because of the break below, so one throw clears
            // at most one wall.
            foreach (Entities.Hazard h in hazards)
            {
                // Check if the hazard is a shurikenable wall
                if (h.HazardType != Entities.HazardType.Wall)
                    continue;

                // Get the distance between avatar and wall
                float distance = h.Position.X - playerCharacter.Position.X;

                // Check if it's between the range
                if (distance < 0 || distance > GameGlobals.ShurikenRange)
                    continue;

                // Remove from world and break
                removePendingHazards.Add(h);

                // Raise shuriken event
                if (OnShurikenHit != null)
                    OnShurikenHit(this, h);

                // The hazard is only queued here, because removing it from hazards inside this
                // foreach would invalidate the enumerator.
                break;
            }
        }

        // Spawns a pattern object
        public void SpawnPattern(Patterns.HazardPattern pattern)
        {
            // Add bonuses
            foreach (KeyValuePair<Entities.BonusType, List<float>> kvp in pattern.BonusPositions)
            {
                foreach (float distance in kvp.Value)
                {
                    Entities.Bonus b = Pool<Entities.Bonus>.Fetch();
                    // Pattern offsets are relative to the pattern start, which is the end of the
                    // spawned track plus the spawn distance, e.g. offset 4 with width 120 and
                    // spawn distance 15 puts the entity at 139.
                    b.Init(this, kvp.Key, distance + CurrentWidth + GameGlobals.PatternSpawnDistance);
                    bonuses.Add(b);
                }
            }

            // Add hazards
            foreach (KeyValuePair<Entities.HazardType, List<float>> kvp in pattern.HazardPositions)
            {
                foreach (float distance in kvp.Value)
                {
                    Entities.Hazard h = Pool<Entities.Hazard>.Fetch();
                    h.Init(this, kvp.Key, distance + CurrentWidth + GameGlobals.PatternSpawnDistance);
                    hazards.Add(h);
                }
            }

            // Add power-ups
            foreach (KeyValuePair<Entities.PowerUpType, List<float>> kvp in pattern.PowerUpPositions)
            {
                foreach (float distance in kvp.Value)
                {
                    Entities.PowerUp p = Pool<Entities.PowerUp>.Fetch();
                    p.Init(this, kvp.Key, distance + CurrentWidth + GameGlobals.PatternSpawnDistance);
                    powerUps.Add(p);
                }
            }

            // currentWidth grows by the pattern width so the next pattern starts right after this
            // one.
            currentWidth += pattern.Width;
        }

        // Iterates over the lists checking for off-screen entities
        void CheckEntityRemoval()
        {
            // Entities more than EntityRemoveDistance behind the avatar are queued for recycling
            // and are not removed while the list is being iterated.
            foreach (Entities.Hazard h in hazards)
                if (h.Position.X < playerCharacter.Position.X - GameGlobals.EntityRemoveDistance)
                    removePendingHazards.Add(h);

            foreach (Entities.Bonus b in bonuses)
                if (b.Position.X < playerCharacter.Position.X - GameGlobals.EntityRemoveDistance)
                    removePendingBonus.Add(b);

            foreach (Entities.PowerUp p in powerUps)
                if (p.Position.X < playerCharacter.Position.X - GameGlobals.EntityRemoveDistance)
                    removePendingPowerUps.Add(p);
        }

        // Removes pending entities from the lists, and recycles them
        void RemovePendingEntities()
        {
            // The same entity can be queued twice in one frame, for example by a shuriken and by
            // the off-screen check, so an entity that is already released is skipped.
            foreach (Entities.Hazard h in removePendingHazards)
            {
                // Don't do this more than once
                if (h.Released)
                    continue;

                hazards.Remove(h);
                h.Release();
                // Release runs before Insert, so a pooled entity is always in its released state
                // when Fetch hands it out again.
                Pool<Entities.Hazard>.Insert(h);
            }
            removePendingHazards.Clear();

            foreach (Entities.Bonus b in removePendingBonus)
            {
                // Don't do this more than once
                if (b.Released)
                    continue;

                bonuses.Remove(b);
                b.Release();
                Pool<Entities.Bonus>.Insert(b);
            }
            removePendingBonus.Clear();

            foreach (Entities.PowerUp p in removePendingPowerUps)
            {
                // Don't do this more than once
                if (p.Released)
                    continue;

                powerUps.Remove(p);
                p.Release();
                Pool<Entities.PowerUp>.Insert(p);
            }
            removePendingPowerUps.Clear();
        }

        // Sets the Stage's hazard manager
        public void SetHazardsManager(HazardsManager manager)
        {
            hazardsManager = manager;
            // The handler is added and never removed, so each call adds one more subscription to
            // the manager it is given.
            hazardsManager.OnLevelEnd += new HazardsManager.LevelEndHandler(OnLevelUp);
        }

        // Awards a Stage its power-up reward
        public void GotPowerUp(Entities.PowerUp p)
        {
            // Verify the power-up is not pending
            if (p.Released)
                return;

            // Remove the power-up from world
            removePendingPowerUps.Add(p);
            // The power-up still takes effect in the same frame, while its removal waits for the
            // next Update.
            p.ApplyPowerUp();

            // Raise the power up event
            if (OnPowerUp != null)
                OnPowerUp(this, p);
        }

        // Awards a bonus
        public void GotBonus(Entities.Bonus b)
        {
            // Verify the bonus is not pending
            if (b.Released)
                return;

            // Add the bonus to be removed
            removePendingBonus.Add(b);

            // Add Stage score
            if (OnBonusScore != null)
                OnBonusScore(this, b.BonusScore);

            // Raise the bonus event
            if (OnBonus != null)
                OnBonus(this, b);
        }

        // Adds a score to the stage
        public void AddScore(uint extraScore)
        {
            if (OnExtraScore != null)
                OnExtraScore(this, extraScore);
        }

        // PC has crashed, inform it to lose score etc, raise event
        public void Crashed(Entities.Hazard h)
        {
            // Verify the hazard is not pending
            if (h.Released)
                return;

            // Inform the character it has crashed, loss of score etc
            playerCharacter.Crashed();

            // Raise crash event
            if (OnCrash != null)
                OnCrash(this, h);
        }

        // Method to get the corresponding 3D point to the 2D stage point
        public Vector3 WorldPosition(Vector2 stagePosition)
        {
            // The point is the same
            return new Vector3(stagePosition, 0);
        }

        // Destructor
        ~Stage()
        {
            // Nothing is released here: the entities and the player character are managed and
            // go back to the pools only through Dispose, on the game thread.
        }

        // Disposes the object
        public void Dispose()
        {
            // Dispose all heap entities
            if (hazards != null)
            {
                foreach (Entities.Hazard h in hazards)
                {
                    h.Release();
                    Pool<Entities.Hazard>.Insert(h);
                }
                hazards.Clear();
                hazards = null;
            }

            if (bonuses != null)
            {
                foreach (Entities.Bonus b in bonuses)
                {
                    b.Release();
                    Pool<Entities.Bonus>.Insert(b);
                }
                bonuses.Clear();
                bonuses = null;
            }

            if (powerUps != null)
            {
                foreach (Entities.PowerUp p in powerUps)
                {
                    p.Release();
                    Pool<Entities.PowerUp>.Insert(p);
                }
                powerUps.Clear();
                powerUps = null;
            }

            // Dispose the PC
            if (playerCharacter != null)
            {
                playerCharacter.Dispose();
                playerCharacter = null;
            }

            // Clear the events
            OnStageStart = null;
            OnPowerUp = null;
            OnBonusScore = null;
            OnBonus = null;
            OnShurikenHit = null;
            OnExtraScore = null;
            OnCrash = null;
            OnLevelPassed = null;

            stageTimer = null;
            // A disposed stage reports Finished, so IsFinished is true after Dispose.
            state = StageState.Finished;
            GC.SuppressFinalize(this);
        }
    }
}

using System;

using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic
{
    // Class to control the logic for placing hazards
    internal class HazardsManager
    {
        // Events
        public delegate void LevelEndHandler();
        public LevelEndHandler OnLevelEnd;

        // States
        public enum ManagerState { Active, Paused }
        ManagerState state = ManagerState.Paused;

        // Stage to get info from
        Stage stage;

        // Current level configuration
        uint currentLevel = 1;
        float playerSpeed;
        long lastLevelChange;

        float initialDistance;
        float distanceToAdvance;

        // Gets the manager to start spawning
        public void Resume() { state = ManagerState.Active; }

        // Properties
        public uint CurrentLevel { get { return currentLevel; } }
        public float PlayerSpeed { get { return playerSpeed; } }

        public float DistanceForNextLevel
        {
            get
            {
                // While paused this returns the full level length and not the remaining distance.
                if (state == ManagerState.Paused)
                    return distanceToAdvance;

                // Clamped at 0, since the avatar can be past the level end until the next Update
                // advances the level.
                return Math.Max(0, initialDistance + distanceToAdvance - stage.PlayerCharacter.Position.X);
            }
        }

        // Constructor
        public HazardsManager(Stage stage) 
        {
            currentLevel = 1;
            state = ManagerState.Paused;
            this.stage = stage;
            
            // Set the stage configuration for this hazard manager
            SetLevel(currentLevel);
        }
        
        // Sets the Stage's challenge level
        public void SetLevel(uint level)
        {
            // Set the time of the level change
            lastLevelChange = stage.Timer.TotalTime;

            // Current level to provided one
            currentLevel = level;

            // Speed is base (5m/s) + 1 per level
            playerSpeed = GameGlobals.InitialPlayerSpeed + (level - 1u);

            // Store the current distance to create end level
            initialDistance = stage.PlayerCharacter.Position.X;

            // Player needs to advance 125m for 1st level + 25m per level
            distanceToAdvance = 125 + 25 * (level - 1u);

            // Set the available patterns
            Patterns.PatternManager.UpdatePatterns(level);
        }

        // Starts a level
        public void Start()
        {
            // The constructor also ran SetLevel, but this call takes the player's X again at the
            // real start of play.
            SetLevel(currentLevel);
            Resume();
        }

        // Updates the state of the hazards manager
        public void Update()
        {
            #region Add a pattern if there's space

            // Verify there is room for one more pattern
            if (state == ManagerState.Active &&
                stage.AdvancedDistance >= stage.CurrentWidth - GameGlobals.PatternSpawnDistance )
            {
                // Progress through the current level
                float stageRatio = (stage.AdvancedDistance - initialDistance) / distanceToAdvance;

                stage.SpawnPattern(Patterns.PatternManager.GetNextPattern(currentLevel, stageRatio));
            }
            #endregion

            // Go to next level
            if (stage.AdvancedDistance >= initialDistance + distanceToAdvance)
            {
                // NextLevel runs before the event is raised, so handlers already see the new level
                // and its speed.
                NextLevel();

                // Raise the level event
                if (OnLevelEnd != null)
                    OnLevelEnd();
            }

            // End (PC lost)
            if (stage.PlayerCharacter.Rythm <= 0)
                GameManager.CurrentGame.FinishStage();
        }

        // Pauses the hazard manager
        void Pause() { state = ManagerState.Paused; }

        // Move to next level
        public void NextLevel() { SetLevel(currentLevel + 1); Resume();  }
    }
}

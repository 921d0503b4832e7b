using AvatarNinja.Logic;
using AvatarNinja.Scores;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarNinja.Logic
{
    /// <summary>
    /// Informacion sobre un stage
    /// </summary>
    class GameData
    {
        /// <summary>
        /// Inicializa una nueva instancia de la clase GameData
        /// </summary>
        public GameData(GameConfig config)
        {
            this.config = config;
        }

        #region Miembros
        /// <summary>
        /// Configuracion del juego
        /// </summary>
        protected GameConfig config;
        #endregion
        #region Propiedades
        /// <summary>
        /// Evento que se lanza cuando el stage se termina.
        /// </summary>
        public event GameEventHandler OnStageFinished;

        /// <summary>
        /// <see cref="Stage">Stage</see> en el que se encuentra el jugador.
        /// </summary>
        protected Stage currentStage;

        /// <summary>
        /// Score Manager.
        /// </summary>
        protected ScoreManager scoreManager;

        /// <summary>
        /// <see cref="GameData.currentStage"/>
        /// </summary>
        public Stage Stage
        {
            get { return currentStage; }
        }

        /// <summary>
        /// Obtiene el <see cref="ScoreManager">ScoreManager</see>.
        /// </summary>
        public ScoreManager ScoreManager
        {
            get { return scoreManager; }
        }
        #endregion
        #region Métodos

        /// <summary>
        /// Prepara los parametros del siguiente stage.
        /// </summary>
        public void PrepareNextStage()
        {
            // The loader takes its parameters from a static, so they have to be set before
            // LoadStage reads them.
            StageParameters sParams = new StageParameters(config.PlayerIndex);
            StageLoader.StageParameters = sParams;
        }

        /// <summary>
        /// Load a new stage.
        /// </summary>
        public Stage LoadStage()
        {
            PrepareNextStage();

            currentStage = StageLoader.LoadStage();
            // The hazards manager is attached before the score manager is created from the same
            // stage.
            currentStage.SetHazardsManager(new HazardsManager(currentStage));
            scoreManager = new ScoreManager(currentStage);

            return currentStage;
        }

        /// <summary>
        /// Actualizar el estado del stage.
        /// </summary>
        public void Update()
        {
            currentStage.Update();
            ScoreManager.Update();

            // A newly created stage is started on its first update, after it has updated once.
            switch (Stage.StageState)
            {
                case StageState.Created:
                    Stage.StartGame();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finaliza el stage actual. Covierte el estado de la data a estado "finalizado".
        /// </summary>
        public void FinishStage()
        {
            Stage.FinishStage();

            // Only positive scores are submitted, together with the level reached and the distance
            // run.
            if (scoreManager.CurrentScore > 0)
                GameP2PScoreManager.Instance.SetNewScore(
                    config.PlayerIndex, scoreManager.CurrentScore,
                    Stage.HazardsManager.CurrentLevel, Stage.PlayerCharacter.Position.X);

            // Listeners are told only after the stage has finished and the score has been
            // submitted.
            if (OnStageFinished != null)
                OnStageFinished(this);
        }

        /// <summary>
        /// Finalizar el juego, liberar los recursos.
        /// </summary>
        public virtual void DisposeStage()
        {
            // Calling this again is harmless, because the stage reference is cleared after it is
            // disposed.
            if (currentStage != null)
            {
                currentStage.Dispose();
                currentStage = null;
            }
        }

        /// <summary>
        /// Obtiene la puntuacion actual.
        /// </summary>
        public long CurrentScore()
        {
            return scoreManager.CurrentScore;
        }
        #endregion
    }
}

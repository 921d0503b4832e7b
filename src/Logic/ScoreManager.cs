/*
 * Keeps a running score from the stage's two score events and tells listeners about each change.
 * Bonus points are scaled by the player character's multiplier and extra points are added
 * unchanged. Listeners receive the amount from the event as it arrived, not the scaled amount or
 * the total.
 */
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements;
using Barrage.GameUtils.Scores;
using Barrage.GUI.Controls.GroupControls;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Logic
{
    class ScoreManager
    {
        public delegate void ScoreChangedHandler(uint score);

        public event ScoreChangedHandler OnScoreChanged;


        protected Stage stage;
        private long score;

        public ScoreManager(Stage stage)
        {
            this.stage = stage;
            stage.OnExtraScore += OnExtraScore;
            stage.OnBonusScore += OnBonusScore;
        }

        public virtual void Update()
        {
           
        }

        private void OnBonusScore(Stage s, uint extraScore)
        {
            // The scaled value is truncated to uint: 100 at multiplier 1.5 adds 150, and 10 at
            // multiplier 1.25 adds 12.
            score += (uint)(extraScore * stage.PlayerCharacter.Multiplier); 
            // Listeners get the unscaled amount, so in the 100-point example they are passed 100
            // while the total grows by 150.
            Invoke(extraScore);
        }

        private void OnExtraScore(Stage s, uint extraScore)
        {
            score += extraScore;
            Invoke(extraScore);
        }

        public float Multiplier
        {
            get
            {
                return stage.PlayerCharacter.Multiplier;
            }
        }

        public long CurrentScore
        {
            get { return score; }
        }

        protected void Invoke(uint score)
        {
            // The handler is copied to a local first, so it cannot become null between the check
            // and the call.
            ScoreChangedHandler handler = OnScoreChanged;
            if (handler != null)
                handler(score);
        }


    }
}

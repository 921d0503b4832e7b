/*
 * Represents a collectible entity that remembers which power-up kind it carries. When applied, it
 * triggers the matching effect on the stage or on the stage's player character.
 */
using Barrage.Global;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Logic.Entities
{
    class PowerUp : ReusableEntity
    {
        private PowerUpType powerUpType;
        public PowerUpType PowerUpType
        {
            get { return powerUpType; }
        }

        public PowerUp() : base(GameGlobals.PowerUpSize)
        {
        }

        /// <summary>
        /// Stores the kind, then places the entity through the base Init at the given horizontal
        /// position and the fixed GameGlobals.PowerUpHeight. ApplyPowerUp acts on the kind set
        /// here.
        /// </summary>
        public void Init(Stage stage, PowerUpType powerUpType, float position)
        {
            this.powerUpType = powerUpType;
            Init(stage, new Vector2(position, GameGlobals.PowerUpHeight));
        }

        public void ApplyPowerUp()
        {
            // Each kind maps to exactly one call, and ExtraScore adds the fixed
            // GameGlobals.ExtraScoreBonus. A kind without a case here has no effect.
            switch (powerUpType)
            {
                case PowerUpType.ExtraMultiplier:
                    Stage.PlayerCharacter.SetExtraMultiplier();
                    break;
                case PowerUpType.ExtraScore:
                    Stage.AddScore(GameGlobals.ExtraScoreBonus);
                    break;
                case PowerUpType.Invulnerability:
                    Stage.PlayerCharacter.SetInvincible(false);
                    break;
                case PowerUpType.PerfectRythm:
                    Stage.PlayerCharacter.StartPerfectRythm();
                    break;
                case PowerUpType.RecoverConcentration:
                    Stage.PlayerCharacter.StartRecoverConcentration();
                    break;
                case PowerUpType.Shield:
                    Stage.PlayerCharacter.SetShielded();
                    break;
            }
        }
    }
}

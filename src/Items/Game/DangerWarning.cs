/*
 * Shows a blinking, centred line of text 250 units below this item's origin during play. The text
 * is either a prompt to recover the rhythm while the player is in danger, or a prompt to keep the
 * rhythm during the first 10000 ticks of the stage timer. The stage is read on every update, and
 * nothing is cached besides the two strings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage.Meshes.Text;
using Barrage.Global;
using Barrage.GameUtils.Template;
using Barrage.Language;
using Barrage.Items;
using AvatarNinja.Logic.Entities;
using Barrage.GUI.Controls;

namespace AvatarNinja.Items.Game
{
    class DangerWarning : Barrage.Item
    {
        private Logic.Stage stage;

        private Barrage.Meshes.Text.TextMesh mesh;

        /// <summary>
        /// Both prompts are translated and formatted once, when the item is built, with the
        /// character for the OK button filled in.
        /// </summary>
        private string hintText = string.Format("PRESS_{0}_TO_KEEP_RYTHM".Translate(), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.OK));

        private string dangerText = string.Format("PRESS_{0}_TO_RECOVER_RYTHM".Translate(), ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.OK));

        public DangerWarning(Logic.Stage stage)
            : base()
        {
            this.stage = stage;

            this.mesh = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Center));
            this.addMesh(this.mesh);
            
            motion.Translation = new Vector3(0, -250f, 0);
        }

        
        protected override void DoUpdate()
        {
            // Danger takes priority over the opening hint, so an early stumble shows the recovery
            // prompt. Outside a playable state both branches fail and the text is hidden.
            if (stage.IsInPlayableState && this.stage.PlayerCharacter.IsInDanger)
            {
                this.Visible = true;
                this.mesh.Text = this.dangerText;
            }
            else if (stage.IsInPlayableState && stage.Timer.TotalTime < 10000)
            {
                this.Visible = true;
                this.mesh.Text = hintText;
            }
            else
                this.Visible = false;

            // This uses the global default timer, not the stage timer, so it blinks every 150
            // ticks: 0–149 is transparent, 150–299 is white, and so on.
            if (this.Visible)
                this.mesh.FirstMaterial.Diffuse = (int)(Timer.DefaultTimer.TotalTime / 150)%2 == 0 ? Color.TransparentWhite : Color.White;

            base.DoUpdate();
        }
    }
}

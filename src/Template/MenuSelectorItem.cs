/*
 * A menu entry for a Selector. It plays the selector sound on both change and interaction, in
 * place of the interaction sound. On every update it rewrites its text as the label and the
 * current option, with an arrow only on a side where another option exists.
 */
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.GameUtils.Template;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Template
{
    public class MenuSelectorItem : MenuButtonItem, GroupControlElement
    {
        Selector selector;
        
        public MenuSelectorItem(Selector selector)
            : base(selector)
        {
            selector.OnChange += OnChange;
            this.selector = selector;
        }

        private void OnChange(Selector selectorChanged, int selection, string value)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void OnInteraction(Button buttonPressed, PlayerIndex whoPressed)
        {
            GameTemplate.SelectorAudio.Start();
        }

        protected override void DoUpdate()
        {
            // The base update runs first, so its color and scale changes are applied before the
            // text is rewritten.
            base.DoUpdate();

            // Example: label "Music", value "On", with a previous option but no next one, gives
            // "Music: < On  ". A missing arrow is padded with two spaces.
            text.Text = selector.Text + ": " + (selector.CanSelectPrevious ? "< " : "  ") + selector.CurrentOptionValue + (selector.CanSelectNext ? " >" : "  ");
        }

        /// <summary>
        /// Unhooks OnChange here, and the base Dispose then unhooks the button handlers.
        /// </summary>
        public override void Dispose()
        {
            if (selector != null)
            {
                selector.OnChange -= OnChange;
            }
            selector = null;
            base.Dispose();
        }
    }
}

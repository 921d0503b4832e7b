/*
 * Shows a selector as a settings entry using the button item's look. It plays the selector sound
 * both when the selection changes and when the selector is pressed. After each base update it
 * rewrites the text as the selector's label, its current value and direction arrows. Dispose
 * detaches the change handler before the base detaches the button handlers.
 */
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;

namespace AvatarNinja.Template
{
    public class SettingsSelectorItem : SettingsButtonItem, GroupControlElement
    {
        private Selector selector;

        public SettingsSelectorItem(Selector selector) : base(selector)
        {
            selector.OnChange += OnChange;
            this.selector = selector;
        }

        private void OnChange(Selector selectorChanged, int selection, string value)
        {
            Barrage.GameUtils.Template.GameTemplate.SelectorAudio.Start();
        }

        /// <summary>
        /// This override replaces the base interaction sound with the selector sound.
        /// </summary>
        protected override void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            Barrage.GameUtils.Template.GameTemplate.SelectorAudio.Start();
        }

        protected override void DoUpdate()
        {
            // The base runs first for focus animation and colour, and the text is rewritten
            // afterwards.
            base.DoUpdate();
            // An arrow appears only on a side the selector can move to, and a blocked side gets
            // spaces instead so the value does not shift.
            text.Text = selector.Text + ": " + (selector.CanSelectPrevious ? "< " : "  ") + selector.CurrentOptionValue + " " + (selector.CanSelectNext ? " >" : "  ");
        }

        public override void Dispose()
        {
            if (selector != null)
            {
                // The field is cleared afterwards, so a repeated Dispose does not try to
                // unsubscribe again.
                selector.OnChange -= OnChange;
            }
            selector = null;
            base.Dispose();
        }
    }
}

/*
 * Draws a settings menu entry for a button as a highlight rectangle plus the button's text,
 * updated each frame from the button's focus. When the button gains focus, the highlight gets a
 * small random tilt, and both the highlight and the whole item shrink from an enlarged size to
 * normal over 125 timer units. Without focus the highlight is transparent and both scales are 1.
 * The item plays the interaction sound on presses and removes itself from its parent when the
 * button is removed. Dispose detaches both handlers.
 */
using System;
using Barrage;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;
using Barrage.Meshes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Elements;
using Barrage.Input;
using Barrage.Textures;
using Barrage.GUI;
using Barrage.GameUtils.Template;
using Barrage.Global;
using Barrage.GUI.Controls;

namespace AvatarNinja.Template
{
    public class SettingsButtonItem : Node, GroupControlElement
    {
        private Button button;
        protected TextMesh text;
        protected Sized2DRectangleMesh bRectangle;
        private Item buttonItem;
        private Item textItem;
        /// <summary>
        /// This holds the focus state from the previous update, so the moment focus is gained can
        /// be detected.
        /// </summary>
        private bool wasFocused;

        /// <summary>
        /// This is the timer time at which focus was last gained, and the scale animation is
        /// measured from it.
        /// </summary>
        private long lastFocusChange;

        public SettingsButtonItem(Button button)
        {
            bRectangle = new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]);
            buttonItem = new Item(bRectangle);
            addElement(buttonItem);
            // The highlight is offset from the text rather than centred on the item.
            buttonItem.Motion.Translation = new Vector3(-37.5f, -10f, 0);

            text = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1, new Vector2(-140, 0), HorizontalAlignment.Left), 30);
            // The text is copied once here and does not follow later changes to the button;
            // subclasses can rewrite it.
            text.Text = button.Text;
            textItem = new Item(text);
            addElement(textItem);

            this.button = button;
            button.OnInteraction += new ButtonHandler(OnInteraction);
            button.OnRemoved += ControlHandler;
        }

        private void ControlHandler(Control c)
        {
            // The item may already have no parent, so removal is skipped then.
            if (Parent != null)
            {
                Parent.removeElement(this);
            }
        }

        protected virtual void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            bRectangle.FirstMaterial.Diffuse = button.Focused ? Color.White : Color.TransparentBlack;
            if (button.Focused && !wasFocused)
            {
                lastFocusChange = Timer.DefaultTimer.TotalTime;
                // The tilt is a random angle between -0.1 and 0.1 radians about Z, chosen again
                // each time focus is gained.
                buttonItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-.1f, .1f));
            }

            if (button.Focused)
            {
                // Once more than 125 units have passed since focus was gained, both scales are set
                // to exactly 1.
                if (Timer.DefaultTimer.TotalTime - lastFocusChange > 125)
                {
                    buttonItem.Motion.Scale = Vector3.One;
                    Motion.Scale = Vector3.One;
                }
                else
                {
                    // The fraction elapsed / 125 runs from 0 to 1 and feeds Interpolate from 1.5
                    // to 1 for the highlight and from 1.25 to 1 for the item; for example, 50
                    // units elapsed gives 0.4.
                    buttonItem.Motion.Scale = new Vector3(GameMath.Interpolate(1.5f, 1, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125f));
                    Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (Timer.DefaultTimer.TotalTime - lastFocusChange) / 125f));
                }
            }
            else
            {
                buttonItem.Motion.Scale = Vector3.One;
                Motion.Scale = Vector3.One;
            }
            // This must be stored after the checks above so that the next update sees this frame's
            // focus.
            wasFocused = button.Focused;

            text.FirstMaterial.Diffuse = Color.White;
            base.DoUpdate();
        }

        #region GroupControlElement Members

        public Barrage.Element Element
        {
            get { return this; }
        }
        public float Height
        {
            // This is a fixed 64, equal to the highlight rectangle's height.
            get { return 64f; }
        }

        #endregion

        public override void Dispose()
        {
            if (button != null)
            {
                // A new delegate with the same target and method compares equal, so this removes
                // the handler that was added in the constructor.
                button.OnInteraction -= new ButtonHandler(OnInteraction);
                button.OnRemoved -= ControlHandler;
            }
            // The field is cleared so that a second Dispose skips the unsubscription.
            button = null;
            base.Dispose();
        }
    }
}

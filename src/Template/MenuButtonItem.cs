/*
 * Draws a menu entry as a background rectangle with right-aligned text, tied to a GUI Button.
 * While the button has focus, the entry turns red with white text and pulses in size. Without
 * focus, it eases back toward a white background, black text and normal size. It plays the
 * interaction sound when the button is used and removes itself from its parent when the button is
 * removed. Dispose unhooks both handlers.
 */
using System;
using Barrage.Elements;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Meshes.Text;
using Barrage.Meshes;
using Barrage.Render.Passes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.GameUtils.Template;
using Barrage.Audios;
using Barrage.GUI.Elements;
using Barrage.Global;
using Barrage;

namespace AvatarNinja.Template
{
    public class MenuButtonItem : Node, GroupControlElement
    {
        Button button;
        protected TextMesh text;
        protected Sized2DRectangleMesh bRectangle;
        private Item buttonItem;
        private Item textItem;

        public MenuButtonItem(Button button)
        {
            bRectangle = new Sized2DRectangleMesh(new Vector2(400, 64), Barrage.Textures.TextureManager.Textures["GUI/ButtonBG"]);
            bRectangle.Shader = Barrage.Shaders.ShaderManager.Shaders["HUD_Text"];

            buttonItem = new Item(bRectangle);
            addElement(buttonItem);
            
            buttonItem.Motion.Translation = new Vector3(-180, 32, 0);

            text = new TextMesh(ExtendedGameTemplate.MenuFont, new TextDrawProperties(1.0f, new Vector2(0, 0), HorizontalAlignment.Right), 30);
            text.Offset = new Vector2(0, 38);
            // The text is copied once here. MenuSelectorItem rewrites it on every update.
            text.Text = button.Text;

            text.Scale = 1.0f;

            textItem = new Item(text);
            
            addElement(textItem);

            this.button = button;
            button.OnInteraction += OnInteraction;
            button.OnRemoved += OnRemoved;
        }

        private void OnRemoved(Barrage.GUI.Control c)
        {
            if (Parent != null)
                Parent.removeElement(this);
        }

        protected virtual void OnInteraction(Button buttonPressed, Microsoft.Xna.Framework.PlayerIndex whoPressed)
        {
            GameTemplate.InteractionAudio.Start();
        }

        protected override void DoUpdate()
        {
            if (button.Focused)
            {
                bRectangle.FirstMaterial.Diffuse = new Color(200, 20, 20);
                text.FirstMaterial.Diffuse = Color.White;

                // The scale swings 0.025 either side of 1.3, following the sine of 3 times the
                // elapsed seconds, so one cycle lasts about 2.09 s.
                Motion.Scale = new Microsoft.Xna.Framework.Vector3(1.3f + 0.025f * (float) Math.Sin(3 * Timer.DefaultTimer.TotalTimeSeconds));
            }
            else
            {
                // Each update closes 15% of the remaining gap. A gap of 100 becomes 85 after one
                // update and about 20 after ten, so the fade speed depends on the update rate.
                bRectangle.FirstMaterial.Diffuse = Color.Lerp(bRectangle.FirstMaterial.Diffuse, Color.White, 0.15f);
                text.FirstMaterial.Diffuse = Color.Lerp(text.FirstMaterial.Diffuse, Color.Black, 0.15f);
                Motion.Scale = Vector3.Lerp(Motion.Scale, Vector3.One, 0.15f);
            }

            base.DoUpdate();
        }

        public Element Element
        {
            get { return this; }
        }

        /// <summary>
        /// A fixed row height that the group reads.
        /// </summary>
        public float Height
        {
            get { return 60; }
        }

        /// <summary>
        /// Unhooking stops events from a button that lives on from reaching a disposed item.
        /// </summary>
        public override void Dispose()
        {
            if (button != null)
            {
                button.OnInteraction -= OnInteraction;
                button.OnRemoved -= OnRemoved;
            }
            button = null;
            base.Dispose();
        }
    }
}

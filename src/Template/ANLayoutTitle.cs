/*
 * Node that shows a layout's title over a randomly tilted splat image placed above the screen
 * centre. Over the first 125 timer units after construction, the splat scales from 3 down to 2 and
 * the whole node from 1.25 down to 1; after that, both scales stay fixed. The text is re-read from
 * the layout on every update, and the splat is hidden while the title is empty.
 */
using System;
using Barrage.Elements;
using Barrage.GameUtils.Template;
using Barrage.Items._2D;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;
using Rectangle = Barrage.Items._2D.Rectangle;

namespace AvatarNinja.Template
{
    class ANLayoutTitle : Node
    {
        Barrage.GUI.Layout layout;

        BasicText text;

        Rectangle splatItem;

        long startTime;

        public ANLayoutTitle(Barrage.GUI.Layout layout)
        {
            splatItem = new Rectangle(Barrage.Textures.TextureManager.Textures["GUI/Menu_SelectedItem"], new Vector2(275, 64));
            splatItem.RectangleMesh.Offset = new Vector2(0, -5);
            // The tilt is picked once, between -0.1 and 0.1 radians around Z.
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, Barrage.Global.GameMath.Random.NextFloat(-0.1f, 0.1f));
            this.addElement(splatItem);

            text = new BasicText(
                GameTemplate.TitleFont,
                new TextDrawProperties(1, Vector2.Zero, HorizontalAlignment.Center), 
                40
                );
            // The node sits 40% of the pseudo back-buffer height above the origin.
            this.Motion.Translation = new Vector3(0, Barrage.Elements.Cameras.Camera2D.PseudoBackBufferHeight * 0.4f, 0);

            this.layout = layout;
            text.Text = layout.Title;
            text.Diffuse = GameTemplate.TitleColor;
            this.addElement(text);

            startTime = Barrage.Global.Timer.DefaultTimer.TotalTime;
        }

        protected override void DoUpdate()
        {
            splatItem.Visible = layout.Title.Length > 0;
            // The interpolation factor is the elapsed time divided by 125; for example, 50 units
            // elapsed gives 0.4.
            if (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime > 125)
            {
                splatItem.Motion.Scale = new Vector3(2);
                this.Motion.Scale = Vector3.One;
            }
            else
            {
                splatItem.Motion.Scale = new Vector3(Barrage.Global.GameMath.Interpolate(3, 2, (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime) / 125f));
                this.Motion.Scale = new Vector3(Barrage.Global.GameMath.Interpolate(1.25f, 1, (Barrage.Global.Timer.DefaultTimer.TotalTime - startTime) / 125f));
            }
            // Refreshing the text on every update shows title changes made after construction.
            text.Text = layout.Title;

            base.DoUpdate();
        }
    }
}

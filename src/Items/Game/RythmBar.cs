using System;
using AvatarNinja.Logic;
using Barrage;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage.Textures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarNinja.Items.Game
{
    /// <summary>
    /// HUD gauge with two bars over one frame: the upper shows concentration, the lower rhythm,
    /// each expected in the range 0 to 1.
    /// </summary>
    class RythmBar : Item
    {
        private BorderedRectangle bgRectangle, bar, bar2;
        private Stage stage;

        public RythmBar( Stage stage)
        {
            this.stage = stage;
            bgRectangle = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost"], new Vector2(200, 48), new float[] { 10, 10, 10, 10 });
            // Offsets are half the sizes, so the 200 x 48 frame is centred on the item's origin.
            bgRectangle.Offset = new Vector2(-100, -24);
            bgRectangle.Shader = ShaderManager.Shaders["HUD_Text"];

            bar = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost_Icon"], new Vector2(180, 14), new float[] { 10, 10, 10, 10 });
            bar.Offset = new Vector2(-90, -17);
            bar2 = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost_Icon"], new Vector2(180, 14), new float[] { 10, 10, 10, 10 });
            bar2.Offset = new Vector2(-90, -31);

            addMesh(bgRectangle);
            addMesh(bar);
            addMesh(bar2);
        }

        protected override void DoUpdate()
        {
            float percent = stage.PlayerCharacter.Concentration;
            // Width scales with the value, e.g. 0.5 gives 90 units wide.
            bar.Size = new Vector2(180 * percent, bar.Size.Y);
            // Left edge stays fixed at -90, where the full bar starts. Values outside 0 to 1
            // make the bar longer than the frame or reversed.
            bar.Offset = new Vector2(-90, bar.Offset.Y);
            if (stage.PlayerCharacter.IsRecoveringConcentration)
            {
                // While concentration recovers the bar pulses between two blues, sin(8t) mapped to
                // 0-1, about 1.3 pulses per second.
                bar.Diffuse = Color.Lerp(new Color(38, 47, 228),
                                         new Color(88, 97, 255),
                            ((float)Math.Sin(8 * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f + 0.5f));
            }
            else
                bar.Diffuse = new Color(38, 47, 228);

            percent = stage.PlayerCharacter.Rythm;
            bar2.Size = new Vector2(180 * percent, bar2.Size.Y);
            bar2.Offset = new Vector2(-90, bar2.Offset.Y);
            // Perfect rhythm pulses the lower bar between two reds at the same rate.
            if (stage.PlayerCharacter.IsPerfectRythm)
            {
                bar2.Diffuse = Color.Lerp(new Color(200, 20, 20),
                                         new Color(250, 70, 70),
                            ((float)Math.Sin(8 * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f + 0.5f));
            }
            else
                bar2.Diffuse = new Color(200, 20, 20);

            base.DoUpdate();
        }
    }
}

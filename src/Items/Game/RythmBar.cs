/*
 * Draws a small HUD gauge with two horizontal bars on a framed background, showing the player
 * character's Concentration and Rythm values. Each update resizes both bars from those values and
 * sets their colours. A bar pulses while its matching state, IsRecoveringConcentration or
 * IsPerfectRythm, is active.
 */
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
    class RythmBar : Item
    {
        /// <summary>
        /// bgRectangle is 200 by 48 and is offset by half its size, so it is centred on the item.
        /// Both bars are 180 units wide at full value and start at x -90, leaving a 10-unit margin
        /// on each side. They sit at y offsets -17 and -31.
        /// </summary>
        private BorderedRectangle bgRectangle, concentrationBar, rythmBar;
        private Stage stage;

        public RythmBar( Stage stage)
        {
            this.stage = stage;
            bgRectangle = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost"], new Vector2(200, 48), new float[] { 10, 10, 10, 10 });
            bgRectangle.Offset = new Vector2(-100, -24);
            bgRectangle.Shader = ShaderManager.Shaders["HUD_Text"];

            concentrationBar = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost_Icon"], new Vector2(180, 14), new float[] { 10, 10, 10, 10 });
            concentrationBar.Offset = new Vector2(-90, -17);
            rythmBar = new BorderedRectangle(TextureManager.Textures["HUD/HUD_Boost_Icon"], new Vector2(180, 14), new float[] { 10, 10, 10, 10 });
            rythmBar.Offset = new Vector2(-90, -31);

            addMesh(bgRectangle);
            addMesh(concentrationBar);
            addMesh(rythmBar);
        }

        protected override void DoUpdate()
        {
            float percent = stage.PlayerCharacter.Concentration;
            // The width is 180 times the value. For example, 0.5 gives 90 units, spanning x -90 to
            // 0.
            concentrationBar.Size = new Vector2(180 * percent, concentrationBar.Size.Y);
            // Left edge stays fixed at -90, where the full bar starts. Values outside 0 to 1
            // make the bar longer than the frame or reversed.
            concentrationBar.Offset = new Vector2(-90, concentrationBar.Offset.Y);
            if (stage.PlayerCharacter.IsRecoveringConcentration)
            {
                // The expression sin(8t) * 0.5 + 0.5 stays between 0 and 1, so the colour swings
                // between the two blues. One full swing takes 2π / 8, about 0.79 units of
                // TotalTimeSeconds.
                concentrationBar.Diffuse = Color.Lerp(new Color(38, 47, 228),
                                         new Color(88, 97, 255),
                            ((float)Math.Sin(8 * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f + 0.5f));
            }
            else
                concentrationBar.Diffuse = new Color(38, 47, 228);

            // The rythm bar is sized and pulsed the same way, using reds instead of blues and
            // IsPerfectRythm to select the pulse.
            percent = stage.PlayerCharacter.Rythm;
            rythmBar.Size = new Vector2(180 * percent, rythmBar.Size.Y);
            rythmBar.Offset = new Vector2(-90, rythmBar.Offset.Y);
            if (stage.PlayerCharacter.IsPerfectRythm)
            {
                rythmBar.Diffuse = Color.Lerp(new Color(200, 20, 20),
                                         new Color(250, 70, 70),
                            ((float)Math.Sin(8 * Timer.DefaultTimer.TotalTimeSeconds) * 0.5f + 0.5f));
            }
            else
                rythmBar.Diffuse = new Color(200, 20, 20);

            base.DoUpdate();
        }
    }
}

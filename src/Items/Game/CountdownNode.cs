/*
 * Shows a countdown number over a splat image before the stage starts. During the first second of
 * play it shows "GO", and at other times it hides itself. Each update reads the stage state and
 * the time left, rounding that time up to whole seconds. When the whole-second count changes, it
 * swaps the text, plays the sound for that digit if one exists and turns the splat to a random
 * angle. In the first quarter of every second, the splat and the whole node shrink from an
 * enlarged size back to normal. The stage-start event plays the index-0 sound, and Dispose unhooks
 * that handler and disposes the sounds.
 */
using Microsoft.Xna.Framework;
using Barrage.Elements;
using Barrage.Meshes.Text;
using Barrage.GameUtils.Template;
using AvatarNinja.Logic;
using Barrage.Language;
using Barrage.Audios;
using Barrage.Global;
using Barrage.Textures;
using Barrage;
using Barrage.Meshes;

namespace AvatarNinja.Items.Game
{
    class CountdownNode : Node
    {
        private Stage stage;
        private TextMesh text;
        private Item textItem;
        private Item splatItem;

        private SimpleAudio[] countdownAudios;
        /// <summary>
        /// Starts at -2 so that the first count computed during Starting differs from it, which
        /// forces the text, sound and rotation to be set on the first frame.
        /// </summary>
        private int lastSecondsLeft = -2;

        public CountdownNode(Stage stage)
        {
            Sized2DRectangleMesh splatMesh = new Sized2DRectangleMesh(new Vector2(96, 96), TextureManager.Textures["HUD/Countdown_Splat"]);
            splatItem = new Item(splatMesh);
            addElement(splatItem);

            this.stage = stage;
            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1.0f, Vector2.Zero, HorizontalAlignment.Center), 5);
            text.Diffuse = GameTemplate.TitleColor;
            text.Offset = new Vector2(0, 10);
            textItem = new Item(text);
            addElement(textItem);
            
            // Entry i holds the sound for the digit i. Entry 0 is started from OnStageStart
            // instead of from the per-second change in DoUpdate.
            countdownAudios = new SimpleAudio[4];
            countdownAudios[0] = new SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Countdown0"]);
            countdownAudios[1] = new SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Countdown1"]);
            countdownAudios[2] = new SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Countdown2"]);
            countdownAudios[3] = new SimpleAudio(Barrage.Audios.SoundEffectManager.SoundEffects["Countdown3"]);

            // Dispose removes this handler, so the stage stops calling into the node after it is
            // disposed.
            stage.OnStageStart += OnStageStart;
        }

        void OnStageStart(Stage stage)
        {
            countdownAudios[0].Start();
        }

        protected override void DoUpdate()
        {
            if (stage.StageState == StageState.Starting)
            {
                Visible = true;
                long timeLeft = stage.CountdownTimeLeft;
                // Rounds up: the full 3000 ms and 2500 ms left show "3", and 1 to 1000 ms shows
                // "1".
                int secondsLeft = (int)((timeLeft + 999) / 1000);
                // Running this block only when the shown second changes means the sound plays once
                // per second and the splat angle is chosen once per second, not on every frame.
                if (secondsLeft != lastSecondsLeft)
                {
                    text.Text = secondsLeft.ToString();
                    lastSecondsLeft = secondsLeft;
                    // Counts of 4 or more have no sound, and this check keeps them from indexing
                    // past the four entries.
                    if (lastSecondsLeft < countdownAudios.Length)
                        countdownAudios[lastSecondsLeft].Start();

                    splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.RandomAngle());
                }
                
                // Gives the part of the current second still left, from 0 to 999. Example: 2900 ms
                // left gives 900, while exactly 3000 ms left gives 0.
                uint msLeftInSecond = (uint)(timeLeft % 1000);
                const uint period = 250;
                // The pop covers the first 250 ms of each shown second, which is when
                // msLeftInSecond is 750 or more. Example: 2900 ms left gives 900, so (1000 - 900)
                // / 250 = 0.4 is the fraction passed to Interpolate, between 3 and 1 for the splat
                // and between 2 and 1 for the node.
                if (msLeftInSecond < 1000 - period)
                {
                    splatItem.Motion.Scale = new Vector3(1.0f);
                    Motion.Scale = Vector3.One;
                }
                else
                {
                    splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3.0f, 1.0f, (1000 - msLeftInSecond) / (float)period));
                    Motion.Scale = new Vector3(GameMath.Interpolate(2.0f, 1.0f, (1000 - msLeftInSecond) / (float)period));
                }
            }
            else if (stage.IsInPlayableState && stage.Timer.TotalTime <= 1000)
            {
                const long period = 250;
                long playTime = stage.Timer.TotalTime;
                // Past 250 ms the scale rests at 1. Before that, playTime / 250 runs from 0 to 1;
                // for example, 100 ms gives 0.4.
                if (playTime > period)
                {
                    splatItem.Motion.Scale = new Vector3(1.0f);
                    Motion.Scale = Vector3.One;
                }
                else
                {
                    splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3.0f, 1.0f, playTime / (float)period));
                    Motion.Scale = new Vector3(GameMath.Interpolate(2.0f, 1.0f, playTime / (float)period));
                }
                
                text.Text = LanguageManager.Texts["GO"];
                Visible = true;
            }
            else
            {
                Visible = false;
            }

            base.DoUpdate();
        }

        public override void Dispose()
        {
            // Setting stage to null here means a second call to Dispose skips the unsubscribe.
            if (stage != null)
            {
                stage.OnStageStart -= OnStageStart;
                stage = null;
            }


            // Nulling the array means a second call to Dispose does not dispose the sounds again.
            if (countdownAudios != null)
            {
                for (int i = 0; i < countdownAudios.Length; ++i)
                    countdownAudios[i].Dispose();
                countdownAudios = null;
            }

            base.Dispose();
        }
    }
}

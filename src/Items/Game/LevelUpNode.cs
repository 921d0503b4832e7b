/*
 * Shows a brief banner for level-ups and power-ups: a splat image behind a text line, placed at
 * 29% of the pseudo back-buffer height. Stage events set the text, play a sound, tilt the splat at
 * random and restart a shared timestamp. DoUpdate then uses the time since that stamp to run a
 * short scale pop and to hide the banner after 2000 timer units. Dispose unhooks the stage events
 * and releases the sounds.
 */
using System;
using AvatarNinja.Logic;
using Barrage;
using Barrage.Audios;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.GameUtils.Template;
using Barrage.Language;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Barrage.Textures;
using Microsoft.Xna.Framework.Audio;
using Barrage.Global;
using AvatarNinja.Logic.Entities;

namespace AvatarNinja.Items.Game
{
    class LevelUpNode : Node
    {
        private Stage stage;

        private TextMesh text;

        private Item textItem;

        private Item splatItem;

        private SimpleAudio levelPassedAudio;

        private GroupedAudio bonusAudio;

        /// <summary>
        /// Stage timer value of the last trigger. Power-ups reuse it too, so either event restarts
        /// the same animation.
        /// </summary>
        private long lastLevelPassed;

        /// <summary>
        /// Whether the banner's timeline is running. It only becomes visible if the stage is also
        /// in a playable state.
        /// </summary>
        private bool isVisible;

        #region Constructor

        public LevelUpNode(Stage stage)
        {
            splatItem = new Item(new Barrage.Meshes.Sized2DRectangleMesh(new Microsoft.Xna.Framework.Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]));

            addElement(splatItem);

            this.stage = stage;

            // The text starts as the level-up string. Power-ups later swap it, and each level-up
            // sets it back.
            text = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1, Microsoft.Xna.Framework.Vector2.Zero, HorizontalAlignment.Center), 40);

            text.Text = LanguageManager.Texts["LEVEL_UP"];
            text.Diffuse = GameTemplate.TitleColor;

            textItem = new Item(text);

            addElement(textItem);

            levelPassedAudio = new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/LevelUp"));

            stage.OnLevelPassed += OnLevelPassed;
            stage.OnPowerUp += OnPowerUp;

            Motion.Translation = new Microsoft.Xna.Framework.Vector3(0, Camera2D.PseudoBackBufferHeight * 0.29f, 0);

            bonusAudio = new GroupedAudio();
            // Sounds are picked explicitly by index instead of at random.
            bonusAudio.AutoRandom = false;

            // SetNextAudio uses the PowerUpType's integer value as an index, so these six AddAudio
            // calls must stay in the same order as the enum's values.
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraScore")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/ExtraMultiplier")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Invulnerability")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/PerfectRythm")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/Shield")));
            bonusAudio.AddAudio(new SimpleAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/RecoverConcentration")));

            isVisible = false;
        }

        #endregion

        private void OnPowerUp(Stage s, PowerUp p)
        {
            isVisible = true;
            lastLevelPassed = stage.Timer.TotalTime;

            bonusAudio.SetNextAudio((int)p.PowerUpType);
            bonusAudio.Start();

            // Each trigger tilts the splat by a new random angle of up to 0.1 radians either way,
            // so repeated banners don't look identical.
            splatItem.Motion.Rotation = Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Microsoft.Xna.Framework.Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));

            switch (p.PowerUpType)
            {
                case PowerUpType.ExtraScore: text.Text = LanguageManager.Texts["BONUS_EXTRA_SCORE"]; break;
                case PowerUpType.ExtraMultiplier: text.Text = LanguageManager.Texts["BONUS_EXTRA_MULTIPLIER"]; break;
                case PowerUpType.Invulnerability: text.Text = LanguageManager.Texts["BONUS_INVULNERABILITY"]; break;
                case PowerUpType.PerfectRythm: text.Text = LanguageManager.Texts["BONUS_PERFECT_RYTHM"]; break;
                case PowerUpType.Shield: text.Text = LanguageManager.Texts["BONUS_SHIELD"]; break;
                case PowerUpType.RecoverConcentration: text.Text = LanguageManager.Texts["BONUS_RECOVER_CONCENTRATION"]; break;
            }
        }

        private void OnLevelPassed(Stage stage)
        {
            isVisible = true;
            lastLevelPassed = stage.Timer.TotalTime;

            levelPassedAudio.Start();

            splatItem.Motion.Rotation = Microsoft.Xna.Framework.Quaternion.CreateFromAxisAngle(Microsoft.Xna.Framework.Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            text.Text = LanguageManager.Texts["LEVEL_UP"];
        }

        /// <summary>
        /// Animation timeline measured from lastLevelPassed. Over the first 125 units the splat
        /// scale goes from 3 toward 2 and the whole node from 1.25 toward 1; at elapsed 62.5 the
        /// fraction passed to Interpolate is 0.5. After that it holds 2 and 1, and past 2000 the
        /// banner hides.
        /// </summary>
        protected override void DoUpdate()
        {
            if (isVisible)
            {
                if (stage.Timer.TotalTime - lastLevelPassed > 125)
                {
                    splatItem.Motion.Scale = new Microsoft.Xna.Framework.Vector3(2);
                    Motion.Scale = Microsoft.Xna.Framework.Vector3.One;
                }
                else
                {
                    splatItem.Motion.Scale = new Microsoft.Xna.Framework.Vector3(GameMath.Interpolate(3, 2, (stage.Timer.TotalTime - lastLevelPassed) / 125f));
                    Motion.Scale = new Microsoft.Xna.Framework.Vector3(GameMath.Interpolate(1.25f, 1, (stage.Timer.TotalTime - lastLevelPassed) / 125f));
                }

                if (stage.Timer.TotalTime - lastLevelPassed > 2000)
                {
                    isVisible = false;
                }
            }

            // Assigned every frame, so the banner also hides whenever the stage leaves its
            // playable state, even while the timeline is still running.
            Visible = isVisible && stage.IsInPlayableState;

            base.DoUpdate();
        }

        public override void Dispose()
        {
            // Unsubscribing stops the stage from calling this node after it is disposed. Setting
            // the fields to null makes a second Dispose skip these steps.
            if (stage != null)
            {
                stage.OnLevelPassed -= OnLevelPassed;
                stage.OnPowerUp -= OnPowerUp;
                stage = null;
            }

            if (levelPassedAudio != null)
            {
                levelPassedAudio.Dispose();
                levelPassedAudio = null;
            }

            if (bonusAudio != null)
            {
                bonusAudio.Dispose();
                bonusAudio = null;
            }

            base.Dispose();
        }
    }
}

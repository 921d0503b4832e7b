/*
 * Builds and runs the end-of-game results screen: a title banner, a large finishing-place badge, a
 * hidden panel of run statistics and a game-over sound. Show must be called first, because it
 * records the start time, plays the sound and fills every statistic from the current game's score
 * manager and from the stage's player and hazard state. DoUpdate then runs a two-phase sequence
 * timed from that call. Until HUDScene.GameEndLingerTime has passed, only the place badge is
 * shown; after it, the statistics panel replaces the badge and the button prompt becomes visible.
 * From that point on, button presses go to OnConfirm subscribers or trigger a score notification.
 */
using Barrage.Audios;
using Barrage.Elements;
using Barrage.Global;
using Barrage.GUI.Controls;
using Barrage.Input;
using Barrage.Language;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Barrage.Shaders;
using Barrage.Textures;
using Barrage.GameUtils.Meshes;
using Barrage.GameUtils.Template;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using AvatarNinja.Logic;
using System;
using AvatarNinja.Scenes;
using AvatarNinja.Scores;

namespace AvatarNinja.Items.Game
{
    class ResultsNode : Node
    {
        /// <summary>
        /// Handler type for OnConfirm. DoUpdate passes EFinishAction.Continue for button B and
        /// EFinishAction.Retry for button A.
        /// </summary>
        public delegate void FinishConfirmation(HUDScene.EFinishAction retry);

        /// <summary>
        /// Raised only from DoUpdate, and only after the linger delay. While nothing is subscribed,
        /// no button is read at all, including Y.
        /// </summary>
        public event FinishConfirmation OnConfirm;

        /// <summary>
        /// Show fills the value meshes. DoUpdate swaps stageFinished between two translated titles
        /// and switches buttonsText between visible and transparent.
        /// </summary>
        private TextMesh score, advancedDistance, maxLevel, worldRanking, crashes, pressedButtons, stageFinished, buttonsText;
        /// <summary>
        /// Backdrop behind the title. DoUpdate pops its scale from 3 down to 2 at the start of each
        /// phase.
        /// </summary>
        private Barrage.Item splatItem;

        private SimpleAudio gameOverAudio = null;
        private Stage stage;

        /// <summary>
        /// Title group, placed 250 units up. Its scale shrinks from 1.25 to 1 in step with
        /// splatItem.
        /// </summary>
        private Node gameOverNode;
        /// <summary>
        /// Place badge group at the origin. DoUpdate shows it only during the first phase.
        /// </summary>
        private Node finishPlaceNode;

        private Barrage.Item finishSplatItem;
        private Barrage.Item scoreChartItem;

        private TextMesh finishPlace;

        public ResultsNode(Stage stage)
        {
            this.stage = stage;
            this.gameOverNode = new Node();

            // A 275 by 64 backdrop with a small random tilt of at most 0.1 radians either way.
            this.splatItem = new Barrage.Item(new Sized2DRectangleMesh(new Vector2(275, 64), TextureManager.Textures["GUI/Menu_SelectedItem"]));
            splatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.Random.NextFloat(-0.1f, 0.1f));
            gameOverNode.addElement(this.splatItem);

            stageFinished = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Center), 40);
            stageFinished.Diffuse = GameTemplate.TitleColor;
            stageFinished.Text = LanguageExtender.Translate("WORLD_RANKING_TITLE");

            this.gameOverNode.Motion.Translation = new Vector3(0, 250, 0);
            gameOverNode.addElement(new Barrage.Item(stageFinished));

            this.addElement(this.gameOverNode);

            this.finishPlaceNode = new Node();

            // The badge splat gets a random angle, so each results screen looks slightly
            // different.
            this.finishSplatItem = new Barrage.Item(new Sized2DRectangleMesh(new Vector2(96, 96), TextureManager.Textures["HUD/Countdown_Splat"]));
            finishSplatItem.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, GameMath.RandomAngle());
            finishPlaceNode.addElement(this.finishSplatItem);

            finishPlace = new TextMesh(GameTemplate.TitleFont, new TextDrawProperties(1f, Vector2.Zero, HorizontalAlignment.Center), 40);
            finishPlace.Diffuse = GameTemplate.TitleColor;
            this.finishPlaceNode.Motion.Translation = new Vector3(0, 0, 0);
            finishPlaceNode.addElement(new Barrage.Item(finishPlace));

            this.addElement(this.finishPlaceNode);

            // Statistics panel inside a 600 by 400 frame. Labels sit left-aligned at x -275 and
            // their values right-aligned at x 275, so each label and its value share the same y.
            this.scoreChartItem = new Barrage.Item();

            HUDRectangle bgBorderRectangle = new HUDRectangle(new Vector2(600, 400));
            
            scoreChartItem.addMesh(bgBorderRectangle); 

            // Rows step down by 50 from y 165 to -85 in this order: distance, max level, pressed
            // buttons, crashes, world ranking, score.
            var distanceText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, 165), HorizontalAlignment.Left), 40);
            distanceText.Text = LanguageExtender.Translate("DISTANCE");
            scoreChartItem.addMesh(distanceText);

            var sMaxLevel = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, 115), HorizontalAlignment.Left), 40);
            sMaxLevel.Text = LanguageExtender.Translate("MAX_LEVEL");
            scoreChartItem.addMesh(sMaxLevel);

            var sPressedButtons = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, 65), HorizontalAlignment.Left), 40);
            sPressedButtons.Text = LanguageExtender.Translate("PRESSED_BUTTONS");
            scoreChartItem.addMesh(sPressedButtons);

            var sCrashes = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, 15), HorizontalAlignment.Left), 40);
            sCrashes.Text = LanguageExtender.Translate("CRASHES");
            scoreChartItem.addMesh(sCrashes);

            var sWorldRanking = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, -35), HorizontalAlignment.Left), 40);
            sWorldRanking.Text = LanguageExtender.Translate("WORLD_RANKING");
            scoreChartItem.addMesh(sWorldRanking);

            var sScore = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-275, -85), HorizontalAlignment.Left), 40);
            sScore.Text = LanguageExtender.Translate("SCORE");
            sScore.Diffuse = GameTemplate.DialogTitleColor;
            scoreChartItem.addMesh(sScore);

            advancedDistance = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, 165), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(advancedDistance);

            maxLevel = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, 115), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(maxLevel);

            pressedButtons = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, 65), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(pressedButtons);

            crashes = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, 15), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(crashes);

            worldRanking = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, -35), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(worldRanking);

            // The score value is drawn at size 50 instead of 40 and uses the same colour as its
            // label, so it stands out.
            score = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, -85), HorizontalAlignment.Right), 50);
            score.Diffuse = GameTemplate.DialogTitleColor;
            scoreChartItem.addMesh(score);

            // The button prompt sits at y -150, below the last row, and is right-aligned with the
            // values.
            buttonsText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(275, -150), HorizontalAlignment.Right), 40);
            scoreChartItem.addMesh(buttonsText);

            // The whole panel sits 50 units below centre. It starts hidden and DoUpdate reveals it
            // only after the linger delay.
            scoreChartItem.Motion.Translation = new Vector3(0, -50, 0);

            this.addElement(scoreChartItem);
            scoreChartItem.Visible = false;

            // The sound is loaded once here and released in Dispose.
            gameOverAudio = new SimpleAudio(Engine.ContentManager.Load<SoundEffect>("Sounds/GameOver"));
        }

        /// <summary>
        /// Sets showTime, which DoUpdate measures all timing from. Calling Show again restarts the
        /// whole sequence and starts the sound again.
        /// </summary>
        public void Show()
        {
            this.Visible = true;
            this.showTime = Timer.DefaultTimer.TotalTime;
            this.gameOverAudio.Start();
            GameData data = GameManager.CurrentGame;
            ScoreManager scoreManager = data.ScoreManager;

            // In trial mode no ranking query is made, and both place texts show the translated
            // trial label instead.
            if (Guide.IsTrialMode)
                finishPlace.Text = LanguageExtender.Translate("TRIAL_MODE");
            else
            {
                // Adds one to the position returned for the current score, so a returned 0
                // displays as 1. The ordinal suffix follows after a space, in upper case.
                int p = GameP2PScoreManager.Instance.PositionForScore(scoreManager.CurrentScore) + 1;
                finishPlace.Text = GameMath.IntToString(p, "#,0") + " " + GameMath.OrdinalFor(p).ToUpper();
            }
            
            score.Text = GameMath.LongToString(scoreManager.CurrentScore, "#,0");

            // Distance is the player's X position shown with the pattern #,0.0, which groups
            // thousands and keeps one decimal, followed by " m".
            advancedDistance.Text = String.Format("{0} m", GameMath.FloatToString(stage.PlayerCharacter.Position.X, "#,0.0"));
            crashes.Text = GameMath.UIntToString(stage.PlayerCharacter.Crashes, "#,0");
            // The level is shown without a grouping pattern, unlike the other counts.
            maxLevel.Text = GameMath.UIntToString(stage.HazardsManager.CurrentLevel);
            pressedButtons.Text = GameMath.UIntToString(stage.PlayerCharacter.PressedButtons, "#,0");

            if (Guide.IsTrialMode)
                worldRanking.Text = LanguageExtender.Translate("TRIAL_MODE");
            else
            {
                // Same ranking value as finishPlace, but here the ordinal suffix is appended
                // directly and keeps its original case.
                int p = GameP2PScoreManager.Instance.PositionForScore(scoreManager.CurrentScore) + 1;
                worldRanking.Text = GameMath.IntToString(p, "#,0") + GameMath.OrdinalFor(p);
            }
            // Three pairs of button glyph and translated label, separated by three spaces: A
            // retries, B exits and Y notifies friends, matching the checks in DoUpdate.
            this.buttonsText.Text = String.Format("{0} {1}   {2} {3}   {4} {5}", ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.ButtonA), LanguageExtender.Translate("RETRY"),
                                                                                 ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.ButtonB), LanguageExtender.Translate("EXIT"),
                                                                                 ButtonInstructions.ButtonToCharacter(ButtonInstructions.InstructionsButtons.ButtonY), LanguageExtender.Translate("NOTIFY_FRIENDS_SHORT"));
        }

        /// <summary>
        /// Value of Timer.DefaultTimer.TotalTime at the last Show call. Every elapsed time in
        /// DoUpdate is measured from it.
        /// </summary>
        private long showTime;
        /// <summary>
        /// Does its own work only while visible, but base.DoUpdate runs in either case.
        /// </summary>
        protected override void DoUpdate()
        {
            if (Visible)
            {
                long currentTime = Timer.DefaultTimer.TotalTime;

                uint startShowMeter = HUDScene.GameEndLingerTime;
                // Phase two starts once the elapsed time strictly exceeds GameEndLingerTime. The
                // title, the panel visibility and the badge visibility are reassigned every frame,
                // not just once.
                if (currentTime - showTime > startShowMeter)
                {
                    this.stageFinished.Text = LanguageExtender.Translate("GAME_OVER_TITLE");
                    this.scoreChartItem.Visible = true;
                    this.finishPlaceNode.Visible = false;

                    // For 125 time units after the linger delay the title pop replays. For
                    // example, 50 units in, the fraction is 50 / 125 = 0.4 of the way from 3 to 2
                    // for splatItem and from 1.25 to 1 for gameOverNode. After that, both are
                    // pinned at their end values.
                    if (currentTime - showTime > startShowMeter + 125)
                    {
                        this.splatItem.Motion.Scale = new Vector3(2);
                        this.gameOverNode.Motion.Scale = Vector3.One;
                    }
                    else
                    {
                        this.splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3f, 2f, (currentTime - (showTime + startShowMeter)) / 125f));
                        this.gameOverNode.Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (currentTime - (showTime + startShowMeter)) / 125f));
                    }
                }
                else
                {
                    this.stageFinished.Text = LanguageExtender.Translate("WORLD_RANKING_TITLE");
                    this.scoreChartItem.Visible = false;
                    this.finishPlaceNode.Visible = true;

                    // Phase one animates from the moment Show ran, over the first 125 units: badge
                    // splat 3 to 1, badge group 2 to 1, title splat 3 to 2 and title group 1.25 to
                    // 1. After that, all four are held at their end values.
                    if (currentTime - showTime > 125)
                    {
                        this.finishSplatItem.Motion.Scale = Vector3.One;
                        this.finishPlaceNode.Motion.Scale = Vector3.One;
                        this.splatItem.Motion.Scale = new Vector3(2);
                        this.gameOverNode.Motion.Scale = Vector3.One;
                    }
                    else
                    {
                        // Dividing the long difference by 125f turns it into a float fraction.
                        this.finishSplatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3f, 1f, (currentTime - showTime) / 125f));
                        this.finishPlaceNode.Motion.Scale = new Vector3(GameMath.Interpolate(2f, 1f, (currentTime - showTime) / 125f));

                        this.splatItem.Motion.Scale = new Vector3(GameMath.Interpolate(3f, 2f, (currentTime - showTime) / 125f));
                        this.gameOverNode.Motion.Scale = new Vector3(GameMath.Interpolate(1.25f, 1, (currentTime - showTime) / 125f));
                    }
                }

                // Uses the same threshold as phase two, so the prompt becomes visible and input is
                // accepted exactly when the panel appears. Before that, the prompt is drawn fully
                // transparent.
                if (Timer.DefaultTimer.TotalTime > showTime + startShowMeter)
                {
                    this.buttonsText.Diffuse = Color.White;
                    if (OnConfirm != null)
                    {
                        // B and A are tested separately within the same frame, and each one calls
                        // the handler when its own test succeeds.
                        if (Controls.ButtonB())
                            OnConfirm(HUDScene.EFinishAction.Continue);

                        if (Controls.ButtonA())
                            OnConfirm(HUDScene.EFinishAction.Retry);

                        // p starts as PlayerIndex.One and is passed by reference to ButtonY before
                        // it is handed to NotifyScores.
                        PlayerIndex p = PlayerIndex.One;
                        if (Controls.ButtonY(ref p))
                            GameP2PScoreManager.Instance.NotifyScores(p);
                    }
                }
                else
                    this.buttonsText.Diffuse = Color.TransparentWhite;
            }

            base.DoUpdate();
        }

        /// <summary>
        /// Disposes the sound and nulls the field, so a repeated Dispose skips it, then lets the
        /// base class dispose the rest.
        /// </summary>
        public override void Dispose()
        {
            if (gameOverAudio != null)
                gameOverAudio.Dispose();

            this.gameOverAudio = null;
            base.Dispose();
        }
    }
}

/*
 * Builds a heads-up display of text meshes on three tilted anchors: level on the left, score,
 * multiplier and a rhythm bar at the top right, and world rank at the bottom right. On each update
 * it reads the stage's hazards manager, the current game's score manager and the peer score list
 * to refresh them. A data text is rewritten only when its cached last value differs. On a change
 * the text flashes in the changed colour, then fades back to the normal colour by a 10% blend
 * every update. Anchor positions are fractions of the pseudo back buffer, so the layout scales
 * with it. The node hides itself while the stage is starting or finished.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

using Barrage;
using Barrage.Global;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Meshes;
using Barrage.Meshes.Text;
using Barrage.Language;
using Barrage.Shaders;

using AvatarNinja.Template;
using AvatarNinja.Logic;
using AvatarNinja.Scores;

namespace AvatarNinja.Items.Game
{
    class BasicHUDNode
        :Node
    {
        /// <summary>
        /// Row spacing: each anchor stacks its titles and values at successive multiples of this
        /// value.
        /// </summary>
        const float HEIGHT = 30;
        Stage stage;

        TextMesh currentLevel;
        TextMesh nextLevel;
        TextMesh currentScore;
        TextMesh globalPosition;
        TextMesh multiplier;
        TextMesh nextGlobal;
        TextMesh nextGlobalTitle;
        /// <summary>
        /// Starts at -1 so the first non-trial update rewrites the rank text, unless the computed
        /// rank is itself -1.
        /// </summary>
        int lastGlobalPosition = -1;
        /// <summary>
        /// Starts at -1 so the first non-trial update rewrites the gap text, unless the computed
        /// gap is itself -1.
        /// </summary>
        long lastNextGlobal = -1;
        /// <summary>
        /// These caches start at 0, matching the "0" that data texts show at creation, so a zero
        /// level or score needs no rewrite.
        /// </summary>
        uint lastLevel;
        long lastScore;
        /// <summary>
        /// Holds the multiplier times ten, truncated, so only a change in the first decimal
        /// triggers a rewrite.
        /// </summary>
        int lastMultiplier;

        Item topLeft;
        Item bottomRight;
        Item topRight;

        RythmBar rythmBar;

        /// <summary>
        /// Title text: a fixed translated label drawn in the title colour.
        /// </summary>
        TextMesh CreateText(Vector2 offset, HorizontalAlignment alignment, string text)
        {
            TextMesh t = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(offset, alignment), 40);
            t.Text = text;
            t.Shader = ShaderManager.Shaders["HUD_Text"];
            t.Diffuse = ExtendedGameTemplate.HUDTitleColor;
            return t;
        }

        /// <summary>
        /// Value text: starts as "0" in the data colour and is overwritten in DoUpdate.
        /// </summary>
        TextMesh CreateDataText(Vector2 offset, HorizontalAlignment alignment)
        {
            TextMesh t = new TextMesh(ExtendedGameTemplate.HUDFont, new TextDrawProperties(offset, alignment), 40);
            t.Text = "0";
            t.Shader = ShaderManager.Shaders["HUD_Text"];
            t.Diffuse = ExtendedGameTemplate.HUDColor;
            return t;
        }

        public BasicHUDNode(Stage stage)
        {
            this.stage = stage;
            // Anchors sit at ±40% of the pseudo width and ±35% of the pseudo height. For example,
            // a width of 1280 gives x = -512 on the left and +512 on the right.
            float scorePositionX = -0.4f * Camera2D.PseudoBackBufferWidth;
            float scorePositionY = 0.35f * Camera2D.PseudoBackBufferHeight;
            float multiplierPositionX = 0.4f * Camera2D.PseudoBackBufferWidth;
            float multiplierPositionY = -0.35f * Camera2D.PseudoBackBufferHeight;
            // left
            topLeft = new Item();
            topLeft.Motion.Translation = new Vector3(scorePositionX, scorePositionY, 0);
            // All three anchors share the same -3 degree tilt about Z.
            topLeft.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.ToRadians(-3));
            addElement(topLeft);
            // right
            bottomRight = new Item();
            bottomRight.Motion.Translation = new Vector3(multiplierPositionX, multiplierPositionY, 0);
            bottomRight.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.ToRadians(-3));
            addElement(bottomRight);

            // This group combines the right-hand X with the top Y, so the score block and the
            // rhythm bar move and tilt together.
            Node multiplierGroup = new Node();
            multiplierGroup.Motion.Translation = new Vector3(multiplierPositionX, scorePositionY, 0);
            multiplierGroup.Motion.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.ToRadians(-3));
            addElement(multiplierGroup);

            topRight = new Item();
            multiplierGroup.addElement(topRight);
            rythmBar = new RythmBar(stage);
            // The RYTHM title sits at -4*HEIGHT (-120), so a bar at -150 falls just below it.
            rythmBar.Motion.Translation = new Vector3(0, -150, 0);
            multiplierGroup.addElement(rythmBar);

            // LEVEL
            topLeft.addMesh(CreateText(new Vector2(0, 0), HorizontalAlignment.Left, "HUD_LEVEL".Translate()));
            currentLevel = CreateDataText(new Vector2(0, -HEIGHT), HorizontalAlignment.Left);
            topLeft.addMesh(currentLevel);
            topLeft.addMesh(CreateText(new Vector2(0, -2*HEIGHT), HorizontalAlignment.Left, "HUD_NEXT".Translate()));
            nextLevel = CreateDataText(new Vector2(0, -3*HEIGHT), HorizontalAlignment.Left);
            topLeft.addMesh(nextLevel);

            // SCORE
            topRight.addMesh(CreateText(new Vector2(0, 0), HorizontalAlignment.Right, "HUD_SCORE".Translate()));
            currentScore = CreateDataText(new Vector2(0, -HEIGHT), HorizontalAlignment.Right);
            topRight.addMesh(currentScore);

            // MULTIPLIER
            topRight.addMesh(CreateText(new Vector2(0, -2*HEIGHT), HorizontalAlignment.Right, "HUD_MULTIPLIER".Translate()));
            multiplier = CreateDataText(new Vector2(0, -3*HEIGHT), HorizontalAlignment.Right);
            topRight.addMesh(multiplier);

            // RYTHM
            topRight.addMesh(CreateText(new Vector2(0, -4*HEIGHT), HorizontalAlignment.Right, "HUD_RYTHM".Translate()));

            // WORLDPOS
            bottomRight.addMesh(CreateText(new Vector2(0, 3*HEIGHT), HorizontalAlignment.Right, "HUD_WORLDPOS".Translate()));
            // The bottom-right block grows from its anchor at offsets 3, 2, 1 and 0 times HEIGHT:
            // rank title, rank, next title, gap.
            globalPosition = CreateDataText(new Vector2(0, 2*HEIGHT), HorizontalAlignment.Right);
            bottomRight.addMesh(globalPosition);

            nextGlobalTitle = CreateText(new Vector2(0, 1 * HEIGHT), HorizontalAlignment.Right, "HUD_NEXTPOS".Translate());
            bottomRight.addMesh(nextGlobalTitle);
            nextGlobal = CreateDataText(new Vector2(0, 0 * HEIGHT), HorizontalAlignment.Right);
            bottomRight.addMesh(nextGlobal);

        }

        /// <summary>
        /// TotalTime of the last distance rewrite. The distance text is refreshed at most once per
        /// 50 timer units. For example, after a rewrite at 1000, the next one happens once
        /// TotalTime passes 1050.
        /// </summary>
        private long lastNextUpdate = 0;
        protected override void DoUpdate()
        {
            // This node is hidden while the stage is starting or finished; in these states only its
            // children update, once, and the texts are left as they are.
            if (stage.StageState == StageState.Finished || stage.StageState == StageState.Starting)
            {
                Visible = false;
                base.DoUpdate();
                return;
            }
            else Visible = true;

            // A level change rewrites the text and resets its colour to the changed colour for the
            // fade below.
            if (stage.HazardsManager.CurrentLevel != lastLevel)
            {
                lastLevel = stage.HazardsManager.CurrentLevel;
                currentLevel.Text = GameMath.UIntToString(lastLevel);
                currentLevel.Diffuse = ExtendedGameTemplate.HUDChangedColor;
            }
            // The colour blends 10% toward the normal colour on every update, so about 35% of the
            // difference remains after ten updates (0.9^10).
            currentLevel.Diffuse = Color.Lerp(currentLevel.Diffuse, ExtendedGameTemplate.HUDColor, 0.1f);

            // The score is read once here and reused for the rank lookup below.
            long newScore = AvatarNinja.Logic.GameManager.CurrentGame.ScoreManager.CurrentScore;
            if (newScore != lastScore)
            {
                lastScore = newScore;
                currentScore.Text = GameMath.LongToString(newScore, "#,#");
                currentScore.Diffuse = ExtendedGameTemplate.HUDChangedColor;
            }
            currentScore.Diffuse = Color.Lerp(currentScore.Diffuse, ExtendedGameTemplate.HUDColor, 0.1f);

            float dist = stage.HazardsManager.DistanceForNextLevel;
            long crTime = Timer.DefaultTimer.TotalTime;
            if (Visible && lastNextUpdate + 50 < crTime)
            {
                lastNextUpdate = crTime;
                nextLevel.Text = GameMath.FloatToString(dist, "#,0") + " M";
            }

            // Compares tenths: 1.29 and 1.21 both give 12 and keep the old text, while 1.31 gives
            // 13 and rewrites it.
            if ((int)(AvatarNinja.Logic.GameManager.CurrentGame.ScoreManager.Multiplier * 10f) != lastMultiplier)
            {
                lastMultiplier = (int)(AvatarNinja.Logic.GameManager.CurrentGame.ScoreManager.Multiplier * 10f);
                multiplier.Text = "X " + GameMath.FloatToString(AvatarNinja.Logic.GameManager.CurrentGame.ScoreManager.Multiplier, "#.0");
                multiplier.Diffuse = ExtendedGameTemplate.HUDChangedColor;
            }
            multiplier.Diffuse = Color.Lerp(multiplier.Diffuse, ExtendedGameTemplate.HUDColor, 0.1f);

            // Global
            int pos = GameP2PScoreManager.Instance.PositionForScore(newScore) + 1;
            
            // In trial mode both rank texts show the translated trial label. The rank caches and
            // their colour fades are left untouched.
            if (Guide.IsTrialMode)
            {
                globalPosition.Text = "TRIAL_MODE".Translate();
                nextGlobal.Text = globalPosition.Text;
            }
            else
            {
                if (lastGlobalPosition != pos)
                {
                    lastGlobalPosition = pos;
                    globalPosition.Text = GameMath.IntToString(pos, "#,0") + " " + GameMath.OrdinalFor(pos).ToUpper();
                    globalPosition.Diffuse = ExtendedGameTemplate.HUDChangedColor;
                }
                globalPosition.Diffuse = Color.Lerp(globalPosition.Diffuse, ExtendedGameTemplate.HUDColor, 0.1f);

                // The entry one place above the player is at index pos-2. For example, at rank 3
                // index 1 holds 5000 points, and with 4200 points the gap is 800. At rank 1 the
                // gap is 0.
                long newNextGlobal = pos > 1 ? GameP2PScoreManager.Instance.AggregateHighscores[pos - 2].Score - newScore : 0;
                if (lastNextGlobal != newNextGlobal)
                {
                    // The "next position" title turns transparent when the gap is not positive.
                    if (newNextGlobal > 0) nextGlobalTitle.Diffuse = ExtendedGameTemplate.HUDTitleColor;
                    else nextGlobalTitle.Diffuse = Color.TransparentWhite;
                    lastNextGlobal = newNextGlobal;
                    nextGlobal.Text = GameMath.LongToString(newNextGlobal, "#,#");
                    nextGlobal.Diffuse = ExtendedGameTemplate.HUDChangedColor;
                }
                nextGlobal.Diffuse = Color.Lerp(nextGlobal.Diffuse, ExtendedGameTemplate.HUDColor, 0.1f);
            }

            
            // Children, including the rhythm bar, update after the texts.
            base.DoUpdate();
        }
    }
}

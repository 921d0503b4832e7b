/*
 * Displays one page of a high-score table driven by a HighScores selector. The constructor builds
 * a selector item 225 units above the table, a background with five rows of name, score and level
 * text, and column headers. DoUpdate refreshes the rows only when the selector's option or page
 * changes. UpdateData fills rows from the selector's entries and blanks any rows left over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Barrage;
using Barrage.Elements;
using Barrage.GUI.Elements;
using Barrage.Items;
using Barrage.Global;
using Barrage.GameUtils.Template;
using Barrage.GameUtils.Meshes;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;

namespace AvatarNinja.Template.Controls
{
    /// <summary>
    /// Display de la tabla de highscores.
    /// </summary>
    class HighScoresNode : Node, GroupControlElement
    {
        HighScores selector;
        SettingsSelectorItem selectorItem;
        List<HighScoreEntry> entries = new List<HighScoreEntry>();

        public HighScoresNode(HighScores selector)
        {
            this.selectorItem = new SettingsSelectorItem(selector);
            this.selectorItem.Motion.Translation = new Vector3(0, -225, 0);
            this.addElement(selectorItem);

            Item backItem = new Item();
            HUDRectangle backGround = new HUDRectangle(new Vector2(680, 315));
            HUDDetailRectangle backGroundDetail = new HUDDetailRectangle(new Vector2(640, 275));
            backItem.addMesh(backGround);
            backItem.addMesh(backGroundDetail);

            int i;
            for (i = 0; i < 5; i++)
            {
                HighScoreEntry hse =new HighScoreEntry();
                // Row i sits at y = 80 − 45·i, so the five rows fall at 80, 35, −10, −55 and −100.
                // Names are left-aligned at x −305, and score and level are centred at 200 and
                // 270.
                hse.score = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(200, 80 - 45 * i), HorizontalAlignment.Center), 40);
                hse.gamertag = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-305, 80 - 45 * i), HorizontalAlignment.Left),40);
                hse.level = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(270, 80 - 45 * i), HorizontalAlignment.Center), 40);

                entries.Add(hse);
                backItem.addMesh(hse.score);
                backItem.addMesh(hse.gamertag);
                backItem.addMesh(hse.level);
            }

            TextMesh tm = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(200, 120), HorizontalAlignment.Center), 40);
            tm.Diffuse = GameTemplate.DialogTitleColor;
            tm.Text = Barrage.Language.LanguageManager.Texts["SCORE"];
            backItem.addMesh(tm);

            tm = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(300, 120), HorizontalAlignment.Center), 40);
            tm.Diffuse = GameTemplate.DialogTitleColor;
            tm.Text = Barrage.Language.LanguageManager.Texts["LEVEL"];
            backItem.addMesh(tm);

            tm = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(1f, new Vector2(-305, 120), HorizontalAlignment.Left), 40);
            tm.Diffuse = GameTemplate.DialogTitleColor;
            tm.Text = Barrage.Language.LanguageManager.Texts["NAME"];
            backItem.addMesh(tm);

            // The whole table is shifted down 45 units, below the selector item.
            backItem.Motion.Translation = new Vector3(0, -45, 0);
            this.addElement(backItem);

            this.selector = selector;
        }

        /// <summary>
        /// These starting values force a refresh on the first update, unless the selector happens
        /// to report these exact values.
        /// </summary>
        int lastOption = -2;
        int lastPage = -1;

        protected override void DoUpdate()
        {
            int currentOption = selector.CurrentOption;
            int currentPage = selector.CurrentPage;

            // The data is read again only when either value changes, so unchanged frames do no
            // text formatting.
            if (currentOption != lastOption ||
                currentPage != lastPage)
            {
                UpdateData(currentOption);
            }
            lastPage = currentPage;
            lastOption = currentOption;

            base.DoUpdate();
        }

        private void UpdateData(int currentOption)
        {
            List<Scores.GameHighscore> ghLst = selector.GetEntries();

            int i;
            // At most five rows are filled, or fewer if the selector returns fewer entries.
            for (i = 0; i < Math.Min(entries.Count, ghLst.Count); i++)
            {
                HighScoreEntry hse = entries[i];
                var gh = ghLst[i];

                // A null entry is skipped, so that row keeps whatever text it showed before.
                if (gh != null)
                {
                    // The rank adds the selector's BaseItem to the row index. With BaseItem 10,
                    // the first row reads "11. ".
                    hse.gamertag.Text = string.Format("{0}. {1}", GameMath.IntToString(i + selector.BaseItem+1), gh.Gamer);
                    hse.level.Text = GameMath.UIntToString(gh.MaxLevel);
                    // "#,0" groups thousands and shows no decimals.
                    hse.score.Text = GameMath.LongToString(gh.Score, "#,0");

                    // In the global table, the viewer's own local scores are drawn in the title
                    // colour; every other row is white.
                    hse.level.Diffuse = hse.score.Diffuse = hse.gamertag.Diffuse =
                        (selector.IsGlobal && gh.IsLocal ? GameTemplate.DialogTitleColor : Color.White);
                }
            }

            // The loop continues from where the filled rows stopped and blanks the remaining rows,
            // so a short page shows no stale scores.
            for (; i < this.entries.Count; i++)
            {
                HighScoreEntry hse = entries[i];
                hse.gamertag.Text = "";
                hse.score.Text = "";
                hse.level.Text = "";
            }
        }
        public override void Dispose()
        {

            base.Dispose();
        }
        #region GroupControlElement Members

        public Barrage.Element Element
        {
            get { return this; }
        }

        public float Height
        {
            // The 225 matches the selector item's upward offset, so the reported height spans the
            // selector plus its gap to the table.
            get { return selectorItem.Height + 225; }
        }

        #endregion
    }
}

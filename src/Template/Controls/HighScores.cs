using System;
using System.Collections.Generic;
using Barrage.GUI.Controls.GroupControls;
using Barrage.Meshes.Text;
using Microsoft.Xna.Framework;
using Barrage.Language;
using Barrage.GameUtils.Scores;
using AvatarNinja.Scores;
using Barrage.Input;
using Barrage.GameUtils.Player;
using Barrage.Global;

namespace AvatarNinja.Template.Controls
{
    // Control HighScores, responsible for displaying a list of highscores
    class HighScores : Selector
    {
        public const String Type = "HighScores";
        public override string ControlType
        {
            get { return Type; }
        }

        /// <summary>
        /// Page size used both for paging and for the capacity of the reused entry list.
        /// </summary>
        private const int EntriesPerPage = 5; //maximum number of displayed entries

        // current page displayed
        private int currentPage;
        public int CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; }
        }

        // whether world highscores are shown
        public bool IsGlobal { get { return currentOption == 1; } }

        // to keep track of the highscores
        List<GameHighscore> scores;        
        int scoreCount;

        // Returns a list of highscores starting at the current page
        public List<GameHighscore> GetEntries()
        {
            scoreList.Clear();
            // This copies every entry from the page start to the end of the scores, not only
            // EntriesPerPage of them.
            for (int i = currentPage * EntriesPerPage; i < scoreCount; i++)
               scoreList.Add(scores[i]);
            return scoreList;
        }


        private List<GameHighscore> scoreList = new List<GameHighscore>(EntriesPerPage);

        // Updates the control with new data
        private void updateData()
        {
            // With no player index registered, the FRIENDS view shows no scores.
            if(currentOption == 2)
            {
                List<PlayerIndex> indices = Barrage.Input.Controls.PlayerIndices;
                if(indices.Count > 0)
                {
                    PlayerIndex index = indices[0];
                    scoreCount = GameP2PScoreManager.Instance.GetFriendHighScores(scores, index);
                }
                else
                    scoreCount = 0;
            }
            else
                scoreCount = GameP2PScoreManager.Instance.GetHighscores(scores, currentOption == 1);
            // Any reload resets the view to the first page.
            currentPage = 0;
        }
        
        
        public HighScores(Barrage.GUI.Layout layout)
            : base(layout)
        {
            // Capacity is sized to the larger of the local and world aggregate lists so the fill
            // does not have to grow the list.
            scores = new List<GameHighscore>(Math.Max(GameP2PScoreManager.Instance.LocalAggregateHighscores.Count, GameP2PScoreManager.Instance.AggregateHighscores.Count));
            Fill();
            updateData();
        }
        

        public override void parseXml(System.Xml.XmlNode xn)
        {
            base.parseXml(xn);
            // Loop is turned off after the XML is parsed, so the LOCAL/WORLD/FRIENDS selection
            // stops at both ends whatever the XML says.
            Loop = false;
        }

        public void Fill()
        {
            options.Clear();
            options.Add(0, LanguageExtender.Translate("LOCAL"));
            options.Add(1, LanguageExtender.Translate("WORLD"));
            options.Add(2, LanguageExtender.Translate("FRIENDS"));
            // The control opens on the FRIENDS view.
            currentOption = 2;
        }

        // Returns how many pages exist based on highscore count and size of page
        public int PageCount
        {
            get
            {
                // This is ceiling division with a minimum of one page. For example, 11 scores give
                // 3 pages and 0 scores give 1.
                return Math.Max(1, (scoreCount + EntriesPerPage - 1) / EntriesPerPage);
            }
        }


        // Returns the first highscore entry based on the page that is currentlyDisplayed
        public int BaseItem
        {
            get
            {
                return currentPage * EntriesPerPage;
            }
        }

        // Jumps to the first page of the highscores such that a local score is displayed
        public void goToFirstLocal()
        {
            currentPage = 0;
            for (int i = 0; i < scoreCount; i++)
            {
                GameHighscore h = scores[i];
                if (h.IsLocal)
                {
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }
            // Base SendEvent is called directly so the scores are not reloaded, because the
            // override would also reset the page to 0.
            base.SendEvent();
        }

        // Jumps to the first page of the highscores such that a highscore from the specified player is displayed
        public void goToFirstResult(PlayerIndex index)
        {
            String gamer = Barrage.GameUtils.Player.Player.GetPlayerName(index);
            currentPage = 0;
            for (int i = 0; i < scoreCount; i++)
            {
                GameHighscore h = scores[i];
                if(h.Gamer == gamer)
                {
                    currentPage = i / EntriesPerPage;
                    break;
                }
            }
            base.SendEvent();
        }

        /// <summary>
        /// Returns the first entry with this gamertag, which is the best one if scores are sorted
        /// best first. Returns null when no entry matches.
        /// </summary>
        public GameHighscore bestScore(String gamertag)
        {
            for (int i = 0; i < scoreCount; i++)
            {
                GameHighscore h = scores[i];
                if (h.Gamer == gamertag)
                {
                    return h;
                }
            }

            return null;
        }

        // Notifies the stats manager that it should send scores for the specified player
        public void NotifyScores(PlayerIndex who)
        {
            GameP2PScoreManager.Instance.NotifyScores(who);
        }

        // reloads the scores before notifying the change
        protected override void SendEvent()
        {
            updateData();
            base.SendEvent();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}

/*
 * Builds HighScores controls from layout XML through a shared instance that is created on first
 * access. ParseXml constructs the control for the given layout, which loads its score data in the
 * constructor, and only then applies the XML node's settings to it.
 */
using Barrage.GUI.Controls;
using System.Xml;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI;


namespace AvatarNinja.Template.Controls
{
    // Builder of HighScores Controls
    public class HighScoresCreator : IGroupControlCreator
    {
        #region Singleton

        private static HighScoresCreator instance;

        public static HighScoresCreator Instance
        {
            get
            {
                // The instance is created lazily when it is first read.
                if (instance == null)
                    instance = new HighScoresCreator();
                return instance;
            }
        }
        #endregion
        public GroupControl ParseXml(XmlNode xn, Layout layout)
        {
            HighScores highScoreSelector = new HighScores(layout);
            highScoreSelector.parseXml(xn);
            return highScoreSelector;
        }
    }
}

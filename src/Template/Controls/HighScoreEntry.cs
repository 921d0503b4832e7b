/*
 * Holds the three text meshes that form one high-score row: gamertag, score and level.
 */
using Barrage.Meshes.Text;

namespace AvatarNinja.Template.Controls
{
	struct HighScoreEntry
	{
		public TextMesh gamertag;
		public TextMesh score;
		public TextMesh level;
    }
}

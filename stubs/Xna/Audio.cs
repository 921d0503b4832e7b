// Stand-in for Microsoft.Xna.Framework.Audio and .Media of XNA 3.1: there is no sound device, so
// sound effects and songs are plain placeholders and the media player keeps only its settings.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        public string Name { get; set; }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        public string Name { get; set; }
    }

    public static class MediaPlayer
    {
        public static bool GameHasControl { get { return true; } }
        public static float Volume { get; set; } = 1f;
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum Buttons { A, B, X, Y, Start, Back, DPadUp, DPadDown, DPadLeft, DPadRight }
}

// Stand-in for the engine's audio (namespaces Barrage.Audios, .GameUtils.Audio): there is no sound
// device, so these keep their settings and play nothing.
using System.Collections.Generic;
using Barrage.ContentPipeline;
using Microsoft.Xna.Framework.Audio;

namespace Barrage.Audios
{
    public abstract class BaseAudio
    {
        public bool Loop { get; set; }
        public float Volume { get; set; } = 1;
        public float Speed { get; set; } = 1;

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }

    public class SimpleAudio : BaseAudio
    {
        public SimpleAudio(SoundEffect sound)
        {
        }
    }

    public class PooledAudio : BaseAudio
    {
        public PooledAudio(SoundEffect sound, int poolSize)
        {
        }
    }

    public class GroupedAudio : BaseAudio
    {
        readonly List<BaseAudio> audios = new List<BaseAudio>();

        public bool AutoRandom { get; set; }

        public void AddAudio(BaseAudio audio)
        {
            audios.Add(audio);
        }

        public void AddAudio(SoundEffect sound)
        {
            audios.Add(new SimpleAudio(sound));
        }

        public void SetNextAudio(int index)
        {
        }
    }

    public static class SoundEffectManager
    {
        public static AssetTable<SoundEffect> SoundEffects { get; } = new AssetTable<SoundEffect>();
    }
}

namespace Barrage.GameUtils.Audio
{
    /// <summary>The game's music player; there is no music to play.</summary>
    public class Jukebox
    {
        public static Jukebox Instance { get; } = new Jukebox();

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}

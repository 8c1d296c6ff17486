// Stand-in for Unity's audio (UnityEngine): AudioSource keeps its play state and settings; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }
}

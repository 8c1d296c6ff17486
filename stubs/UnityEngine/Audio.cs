// Stand-in for Unity's audio (UnityEngine): AudioSource keeps its settings; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute;
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
    }
}

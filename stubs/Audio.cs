// Stand-in for the Unity engine: audio sources and clips. It plays no sound: a playing source's time runs
// with the game's and wraps at the clip's length when it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else Stop();
        }
    }
}

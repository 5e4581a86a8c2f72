// Stand-in for UnityEngine's audio (AudioClip, AudioSource, AudioListener): silent; a source plays for its clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, ignoreListenerVolume;
        bool playing;
        double start;

        /// <summary>
        /// Playback ignores pitch and follows Time.time; in Unity, pitch changes playback speed.
        /// </summary>
        double Elapsed => Time.time - start;
        public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);
        public float time
        {
            get => playing && clip != null ? (float)(loop && clip.length > 0 ? Elapsed % clip.length : System.Math.Min(Elapsed, clip.length)) : 0;
            set => start = Time.time - value;
        }
        public void Play() { playing = true; start = Time.time; }
        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}

// Stand-in for UnityEngine's audio (AudioClip, AudioSource, AudioListener): silent; a source plays for its clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public float length => frequency > 0 ? (float)samples / frequency : 0;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend;
        public bool loop, mute, ignoreListenerVolume, playOnAwake = true;
        bool playing, paused;
        double start, pausedAt;

        double Elapsed => (paused ? pausedAt : Time.time) - start;
        public bool isPlaying => playing && !paused && clip != null && (loop || Elapsed < clip.length);
        public float time
        {
            get => playing && clip != null ? (float)(loop && clip.length > 0 ? Elapsed % clip.length : System.Math.Min(Elapsed, clip.length)) : 0;
            set => start = (paused ? pausedAt : Time.time) - value;
        }
        public void Play() { playing = true; paused = false; start = Time.time; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (!paused) { paused = true; pausedAt = Time.time; } }
        public void UnPause() { if (paused) { start += Time.time - pausedAt; paused = false; } }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}

/* Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener as plain holders (no sound is made). */
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    // A source plays from Play() until Stop(), or until its clip's length has passed unless it loops.
    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => _playing && clip != null && (loop || Time.time - _startTime < clip.length);
        public void Play() { _playing = true; _startTime = Time.time; }
        public void Stop() => _playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public static class AudioListener
    {
        static float _volume = 1f;
        static AudioListener() { EngineHost.Resetting += () => _volume = 1f; }
        public static float volume { get => _volume; set => _volume = value; }
    }
}

// Stand-in for Unity's AudioSource and AudioClip (a playing clip counts down its length, plays when enabled if playOnAwake, restarts if loop): plain, no rendering.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, playOnAwake = true, loop;
        float _left;

        public bool isPlaying => _left > 0f;

        public void Play() { _left = clip != null ? clip.length : 0f; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) _left = Mathf.Max(_left, clip.length); }

        void OnEnable() { if (playOnAwake) Play(); }

        void OnDisable() { _left = 0f; }

        void Update() { if (_left > 0f && (_left -= Time.unscaledDeltaTime) <= 0f && loop) Play(); }
    }
}

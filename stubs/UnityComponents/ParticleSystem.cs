// Stand-in for Unity's ParticleSystem (sends OnParticleSystemStopped after its duration): plain, no rendering.
namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        float _left = -1f;


        public void Play() { _left = duration; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { _left = -1f; }

        void Update()
        {
            if (_left < 0f) return;
            _left -= Time.deltaTime;
            // Sends the stop message whatever the stop action, unlike Unity, which needs
            // stopAction set to Callback.
            if (_left < 0f) gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
        }
    }
}

// Stand-in for Unity's Animator and animator controller: plain, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class AnimationClip : Object
    {
        public float length;
    }

    // Host data: states with clip length, the parameter leading into each, and clip events.
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public int hash, param;
            public AnimationClip clip;
            public (float time, string method)[] events;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly Dictionary<int, bool> defaultBools = new Dictionary<int, bool>();
        internal State defaultState;
        readonly string _default;

        public RuntimeAnimatorController(string defaultState) { _default = defaultState; }

        public void AddState(string state, float clipLength, string parameter = null, params (float time, string method)[] events)
        {
            var s = new State { hash = Animator.StringToHash(state), events = events,
                clip = new AnimationClip { name = state, length = clipLength },
                param = parameter == null ? 0 : Animator.StringToHash(parameter) };
            states.Add(s);
            if (state == _default) defaultState = s;
        }

        public void SetBool(string parameter, bool value) { defaultBools[Animator.StringToHash(parameter)] = value; }

        public AnimationClip[] animationClips => states.ConvertAll(s => s.clip).ToArray();
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time, length;
        public float normalizedTime => length > 0 ? time / length : 1f;
        public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
    }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        public AnimatorCullingMode cullingMode;
        [SerializeField] RuntimeAnimatorController m_Controller;

        Dictionary<int, float> _floats = new Dictionary<int, float>();
        Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        HashSet<int> _triggers = new HashSet<int>();
        RuntimeAnimatorController.State _state;
        bool _byBool;
        float _time;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; Rebind(); }
        }

        /// <summary>
        /// Its values are not those of Unity's StringToHash, so hashes copied from Unity as plain
        /// numbers do not match names here.
        /// </summary>
        public static int StringToHash(string name)
        {
            int h = -2128831035;
            foreach (var c in name) h = (h ^ c) * 16777619;
            return h;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        /// <summary>
        /// Any name is accepted here, whereas Unity warns when the controller has no such
        /// parameter.
        /// </summary>
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _bools.TryGetValue(id, out var v) && v; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }

        /// <summary>
        /// layerIndex is ignored here, whereas Unity looks only in the given layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID)
        {
            return m_Controller != null && m_Controller.states.Exists(s => s.hash == stateID);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return _state == null ? default : new AnimatorStateInfo { hash = _state.hash, time = _time, length = _state.clip.length };
        }

        /// <summary>
        /// Private in this stub, whereas Unity's Animator exposes Rebind publicly.
        /// </summary>
        void Rebind()
        {
            _floats.Clear(); _bools.Clear(); _triggers.Clear();
            _state = null;
            if (m_Controller == null) return;
            foreach (var kv in m_Controller.defaultBools) _bools[kv.Key] = kv.Value;
            Enter(m_Controller.defaultState, false);
        }

        void Enter(RuntimeAnimatorController.State s, bool byBool)
        {
            _state = s; _byBool = byBool; _time = 0f;
        }

        void OnEnable() { Rebind(); }

        void Update()
        {
            if (_state == null) return;
            var c = m_Controller;
            if (_byBool && !GetBool(_state.param)) Enter(c.defaultState, false);
            foreach (var s in c.states)
            {
                if (s.param == 0) continue;
                if (_triggers.Remove(s.param)) { Enter(s, false); break; }
                if (GetBool(s.param)) { if (s != _state) Enter(s, true); break; }
                if (s == _state && s != c.defaultState) break;
            }
            var from = _time;
            // AnimatePhysics is timed like Normal here, whereas Unity steps it with physics;
            // cullingMode has no effect at all.
            _time += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            var st = _state;
            var ended = !_byBool && st != c.defaultState && _time >= st.clip.length;
            foreach (var e in st.events)
                if (e.time >= from && (e.time < _time || ended && e.time <= st.clip.length) && _state == st)
                    gameObject.SendMessage(e.method);
            if (ended && _state == st) Enter(c.defaultState, false);
        }
    }
}

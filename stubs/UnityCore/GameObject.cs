// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: plain, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _ddol;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, even outside a UI; in Unity a plain
            // GameObject has a plain Transform and gets a RectTransform only when a UI component
            // is added.
            transform = new RectTransform();
            Attach(transform);
            Engine._all.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent is null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c._go = this;
            _components.Add(c);
            if (c is Behaviour b) Engine._behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r._type) == null) AddComponent(r._type);
            var c = (Component)Engine.New(type);
            Attach(c);
            if (c is Behaviour b) Engine.UpdateLive(b);
            return c;
        }

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t._parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var any = false;
            foreach (var c in _components.ToArray())
                if (c is Behaviour b && b._live) any |= Engine.Send(b, methodName, value != null, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches the exact name only; Unity's GameObject.Find also reads a name that contains '/'
        /// as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine._all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine._all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject _go;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public string tag => _go.tag;
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
        public bool CompareTag(string tag) => _go.CompareTag(tag);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            _go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool _awake, _live, _started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (_go is not null) Engine.UpdateLive(this);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && _go is not null && _go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine is not null) routine._done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine._invokes.Add(new Engine.Call { b = this, m = methodName, t = Time._time + time });
        public void CancelInvoke() => Engine._invokes.RemoveAll(i => ReferenceEquals(i.b, this));
        public static void print(object message) => Debug.Log(message);
    }
}

// Stand-in for Unity's UnityEngine.Object (identity, Instantiate, Destroy, Find): plain, no rendering.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name;
        internal bool _destroyed;

        public string name
        {
            get => this is Component c && c._go is not null ? c._go.name : _name;
            set { if (this is Component c && c._go is not null) c._go.name = value; else _name = value; }
        }


        static bool Dead(Object o) => o is null || o._destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => _id;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true, false, default, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
            (T)Engine.Clone(original, parent, worldPositionStays, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, parent, true, true, position, rotation);

        public static void Destroy(Object obj) { if (obj) Engine._toDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// A child marks its root here, unlike Unity, which only warns for an object that is not a
        /// root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? (target as Component)?.gameObject)?.transform;
            while (t?._parent is not null) t = t._parent;
            if (t is not null) Engine.SetDdol(t.gameObject, true);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine._all.Where(g => g.activeInHierarchy).SelectMany(g => g._components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Engine.New(typeof(T));
    }
}

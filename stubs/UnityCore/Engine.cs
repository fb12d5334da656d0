// Stand-in for Unity's player loop (frames, messages, coroutines, cloning, scenes): plain, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Call { public MonoBehaviour b; public string m; public double t; }

        const double Eps = 1e-5;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> _all = new List<GameObject>();
        internal static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        internal static readonly List<Call> _invokes = new List<Call>();
        internal static readonly List<Object> _toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        internal static string _activeScene = "";
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Dictionary<(Type, bool), FieldInfo[]> _fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static string _pendingScene, _dataFolder = Path.Combine(AppContext.BaseDirectory, "SaveData");
        static bool _pressed, _wasPressed;
        static GameObject _prefabRoot, _mouseTarget;

        public static event Action Frame;

        public static string DataFolder
        {
            get { Directory.CreateDirectory(_dataFolder); return _dataFolder; }
            set { _dataFolder = value; PlayerPrefs._prefs = null; }
        }

        public static void RegisterScene(string name, Action build) => _scenes[name] = build;
        public static void RegisterAsset(string path, Object asset) => _assets[path] = asset;

        public static GameObject CreatePrefab(string name)
        {
            if (!_prefabRoot) _prefabRoot = new GameObject("Prefabs") { _activeSelf = false, _ddol = true };
            var go = new GameObject(name);
            go.transform.SetParent(_prefabRoot.transform, false);
            return go;
        }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            _pressed = pressed;
        }

        public static void RunFrame(float seconds)
        {
            LoadPending();
            Time.unscaledDeltaTime = seconds;
            // There is no cap here; in Unity, deltaTime never exceeds Time.maximumDeltaTime, which
            // is a third of a second by default.
            Time.deltaTime = seconds * Time.timeScale;
            Time._time += Time.deltaTime;
            Time._unscaled += seconds;
            Time.frameCount++;
            Mouse();
            for (var n = 0; n < 10; n++)
            {
                var fresh = _behaviours.Where(b => b._live && !b._started).ToArray();
                if (fresh.Length == 0) break;
                foreach (var b in fresh)
                    if (b._live && !b._started) { b._started = true; Send(b, "Start"); }
            }
            // There is no FixedUpdate pass and no physics step; Unity calls FixedUpdate at fixed
            // time steps before Update.
            Broadcast("Update");
            RunCoroutines(false);
            foreach (var c in _invokes.Where(c => Time._time >= c.t - Eps).ToArray())
                if (_invokes.Remove(c) && c.b && !Send(c.b, c.m)) Debug.LogError("Trying to Invoke method: " + c.m + " couldn't be called.");
            Broadcast("LateUpdate");
            try { Frame?.Invoke(); } catch (Exception e) { Debug.LogError(e); }
            RunCoroutines(true);
            for (var n = 0; n < 10 && _toDestroy.Count > 0; n++)
            {
                var list = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            LoadPending();
        }

        static void Broadcast(string message)
        {
            foreach (var b in _behaviours.ToArray())
                if (b._live && b._started) Send(b, message);
        }

        public static void Pause(bool paused)
        {
            foreach (var b in _behaviours.ToArray())
                if (b._live) Send(b, "OnApplicationPause", true, paused);
        }

        public static void Quit()
        {
            // Sends only OnApplicationQuit; when a Unity player quits, it also tears down the
            // scene, so OnDisable and OnDestroy run, which does not happen here.
            foreach (var b in _behaviours.ToArray())
                if (b._live) Send(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            _pendingScene = null;
            foreach (var g in _all.ToArray())
                if (g.transform._parent is null) DestroyNow(g);
            _all.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            _assets.Clear();
            _prefabRoot = _mouseTarget = null;
            _activeScene = "";
            _pressed = _wasPressed = false;
            Input.mousePosition = default;
            Time.timeScale = 1;
            Time._time = Time._unscaled = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
        }

        static void Mouse()
        {
            // Only OnMouseDown, OnMouseDrag and OnMouseUp are sent; Unity also sends OnMouseEnter,
            // OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            bool down = _pressed && !_wasPressed, up = !_pressed && _wasPressed;
            _wasPressed = _pressed;
            if (down)
            {
                var cam = Camera.main;
                _mouseTarget = cam && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, -1)
                    ? hit.collider.gameObject : null;
                _mouseTarget?.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (up)
            {
                if (_mouseTarget) _mouseTarget.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                _mouseTarget = null;
            }
            else if (_pressed && _mouseTarget)
                _mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
        }

        // ---- messages and the enabled state ----

        internal static bool Send(Behaviour b, string name, bool hasArg = false, object arg = null)
        {
            var key = (b.GetType(), name, hasArg);
            if (!_methods.TryGetValue(key, out var m))
            {
                MethodInfo any = null;
                for (var t = key.Item1; m is null && t is not null; t = t.BaseType)
                    foreach (var q in t.GetMethods(All))
                        if (q.Name == name && !q.IsGenericMethodDefinition)
                        {
                            var n = q.GetParameters().Length;
                            if (n == (hasArg ? 1 : 0)) { m = q; break; }
                            if (n == 1 && any is null) any = q;
                        }
                _methods[key] = m ??= any;
            }
            if (m is null) return false;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is Behaviour b) UpdateLive(b);
            foreach (var t in go.transform._children.ToArray()) Refresh(t.gameObject);
        }

        internal static void UpdateLive(Behaviour b)
        {
            if (b._destroyed) return;
            var go = b.gameObject;
            if (!go.activeInHierarchy)
            {
                StopCoroutines(b);
                if (b._live) { b._live = false; Send(b, "OnDisable"); }
                return;
            }
            if (!b._awake)
            {
                b._awake = true;
                Send(b, "Awake");
                if (b._destroyed || !go.activeInHierarchy) return;
            }
            if (b.enabled && !b._live) { b._live = true; Send(b, "OnEnable"); }
            else if (!b.enabled && b._live) { b._live = false; Send(b, "OnDisable"); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = b };
            c._stack.Push(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (var c in _coroutines)
                if (ReferenceEquals(c._owner, b)) c._done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c._done || c._wait is WaitForEndOfFrame != endOfFrame) continue;
                var ready = c._wait switch
                {
                    WaitForEndOfFrame => true,
                    Coroutine o => o._done,
                    WaitForSeconds => c._frame < Time.frameCount && Time._time >= c._until - Eps,
                    WaitUntil u => c._frame < Time.frameCount && u._predicate(),
                    _ => c._frame < Time.frameCount
                };
                if (ready) Step(c);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        static void Step(Coroutine c)
        {
            while (!c._done)
            {
                var e = c._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); c._done = true; return; }
                if (c._done) return;
                if (!more)
                {
                    c._stack.Pop();
                    c._done = c._stack.Count == 0;
                    continue;
                }
                if (e.Current is IEnumerator nested) { c._stack.Push(nested); continue; }
                c._wait = e.Current;
                c._frame = Time.frameCount;
                if (c._wait is WaitForSeconds w) c._until = Time._time + w._seconds;
                return;
            }
        }

        // ---- destruction and scenes ----

        internal static List<GameObject> Tree(GameObject go, List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(go);
            foreach (var t in go.transform._children) Tree(t.gameObject, list);
            return list;
        }

        internal static void SetDdol(GameObject go, bool value)
        {
            foreach (var g in Tree(go)) g._ddol = value;
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                var tree = Tree(go);
                var bs = tree.SelectMany(g => g._components.OfType<Behaviour>()).ToArray();
                foreach (var b in bs)
                    if (b._live) { b._live = false; Send(b, "OnDisable"); }
                foreach (var b in bs)
                    if (b._awake && !b._destroyed) Send(b, "OnDestroy");
                foreach (var g in tree)
                {
                    g._destroyed = true;
                    _all.Remove(g);
                    foreach (var c in g._components) Kill(c);
                }
                go.transform._parent?._children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                // A Transform is silently left in place; Unity logs an error telling you to
                // destroy the GameObject instead.
                if (c is Transform) return;
                if (c is Behaviour b)
                {
                    if (b._live) { b._live = false; Send(b, "OnDisable"); }
                    if (b._awake) Send(b, "OnDestroy");
                }
                // There is no RequireComponent check here; Unity refuses to remove a component
                // that another component on the same object depends on, and it logs an error.
                Kill(c);
                c._go._components.Remove(c);
            }
            else o._destroyed = true;
        }

        static void Kill(Component c)
        {
            c._destroyed = true;
            if (c is not Behaviour b) return;
            b._live = false;
            _behaviours.Remove(b);
            StopCoroutines(b);
            _invokes.RemoveAll(i => ReferenceEquals(i.b, b));
        }

        internal static void LoadScene(string name)
        {
            if (_scenes.ContainsKey(name)) _pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not registered.");
        }

        static void LoadPending()
        {
            if (_pendingScene is null) return;
            var name = _pendingScene;
            _pendingScene = null;
            foreach (var g in _all.ToArray())
                if (g.transform._parent is null && !g._ddol) DestroyNow(g);
            _activeScene = name;
            _scenes[name]();
        }

        // ---- Instantiate: clone the tree, copy serialized fields, remap references into the tree ----

        internal static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (Object)New(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, so.GetType(), map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            var root = CloneObject(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, a.GetType(), map);
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (worldStays)
            {
                t.localPosition = src.transform.position;
                t.localRotation = src.transform.rotation;
                t.localScale = src.transform.lossyScale;
            }
            t.Link(parent, worldStays);
            if (setPose) { t.position = pos; t.rotation = rot; }
            Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf };
            map[src] = go;
            foreach (var c in src._components)
            {
                var n = c is Transform ? go.transform : (Component)New(c.GetType());
                if (n != go.transform) go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.transform._children)
            {
                var t = CloneObject(child.gameObject, map, pairs).transform;
                t._parent = go.transform;
                go.transform._children.Add(t);
            }
            return go;
        }

        static bool Odin(Type t)
        {
            for (; t is not null; t = t.BaseType)
                if (t.Name is "SerializedMonoBehaviour" or "SerializedScriptableObject") return true;
            return false;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, bool? odin = null)
        {
            var o = odin ?? Odin(type);
            foreach (var f in Fields(type, o)) f.SetValue(dst, Copy(f.GetValue(src), o, map));
        }

        static FieldInfo[] Fields(Type type, bool odin)
        {
            if (_fields.TryGetValue((type, odin), out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t is not null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Storable(f.FieldType, odin) && (f.IsPublic
                        || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly && f.Name.EndsWith("k__BackingField")))
                        list.Add(f);
            return _fields[(type, odin)] = list.ToArray();
        }

        /// <summary>
        /// Any generic collection whose type arguments are storable counts as storable, such as a
        /// Dictionary or a List of Lists, so Clone copies it; Unity's serializer skips dictionaries
        /// and nested lists, so in a Unity clone those fields keep their initializer values.
        /// </summary>
        static bool Storable(Type t, bool odin) =>
            !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Storable(t.GetElementType(), odin)
            : t.IsGenericType && typeof(IEnumerable).IsAssignableFrom(t) ? t.GetGenericArguments().All(a => Storable(a, odin))
            : odin || t.IsDefined(typeof(SerializableAttribute), false)));

        static object Copy(object v, bool odin, Dictionary<object, object> map)
        {
            if (v is null || v is string || v is Delegate || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var t = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (var i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), odin, map), i);
                return na;
            }
            // Keeps the object's runtime type, and through map it shares one copy wherever the
            // same object was referenced; Unity's default serializer, without SerializeReference,
            // rebuilds plain objects by the field's declared type and gives each field its own
            // copy.
            var n = New(t);
            map[v] = n;
            if (v is IDictionary d)
                foreach (DictionaryEntry e in d) ((IDictionary)n)[Copy(e.Key, odin, map)] = Copy(e.Value, odin, map);
            else if (v is IList l)
                foreach (var e in l) ((IList)n).Add(Copy(e, odin, map));
            else CopyFields(v, n, t, map, odin);
            return n;
        }
    }
}

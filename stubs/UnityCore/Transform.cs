// Stand-in for Unity's Transform and RectTransform: plain, no rendering.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 _lp;
        [SerializeField] Quaternion _lr = Quaternion.identity;
        [SerializeField] Vector3 _ls = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get => _lp; set => _lp = value; }
        public Quaternion localRotation { get => _lr; set => _lr = value; }
        public Vector3 localScale { get => _ls; set => _ls = value; }
        public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent is null ? _lp : _parent.TransformPoint(_lp);
            set => _lp = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? _lr : _parent.rotation * _lr;
            set => _lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent is null ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var l = _lp + _lr * Vector3.Scale(_ls, p);
            return _parent is null ? l : _parent.TransformPoint(l);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(_lr) * ((_parent is null ? p : _parent.InverseTransformPoint(p)) - _lp);
            return Div(l, _ls);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent { get => _parent; set => SetParent(value); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Link(p, worldPositionStays);
            Engine.Refresh(gameObject);
        }

        internal void Link(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 wp = position, ws = lossyScale;
            var wr = rotation;
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                _ls = p is null ? ws : Div(ws, p.lossyScale);
            }
            if (p is not null) Engine.SetDdol(gameObject, p.gameObject._ddol);
        }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public int GetSiblingIndex() => _parent?._children.IndexOf(this) ?? 0;
        /// <summary>
        /// On a root transform this stub does nothing, and GetSiblingIndex gives 0; Unity orders
        /// root objects within the scene instead.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (_parent is null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t._children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): plain, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] protected List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] protected Delegate m_Calls;

        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void Add(Delegate d) { m_Calls = Delegate.Combine(m_Calls, d); }

        protected void InvokePersistent(Type[] types, object[] args)
        {
            foreach (var p in m_PersistentCalls.ToArray())
            {
                if (p.target == null) continue;
                var t = p.target.GetType();
                var m = t.GetMethod(p.methodName, types);
                if (m != null) m.Invoke(p.target, args);
                else t.GetMethod(p.methodName, Type.EmptyTypes)?.Invoke(p.target, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// This stub has no RemoveListener or RemoveAllListeners, which Unity's UnityEvent offers,
        /// so once a runtime listener is added to m_Calls it cannot be taken off.
        /// </summary>
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, null);
            (m_Calls as UnityAction)?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            (m_Calls as UnityAction<T0>)?.Invoke(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(new[] { typeof(T0), typeof(T1) }, new object[] { arg0, arg1 });
            (m_Calls as UnityAction<T0, T1>)?.Invoke(arg0, arg1);
        }
    }
}

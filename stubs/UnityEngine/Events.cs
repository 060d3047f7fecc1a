// Stand-in for the engine's UnityEvent (UnityEngine.Events): listeners added in code or by the scene's
// wiring (AddListener) are invoked in order; an Instantiate copy points listeners on the copied objects at
// the copies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(d => d.Target is Object o && map.TryGetValue(o, out var n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d).ToList();
            return copy;
        }
        protected void Raise(params object[] args)
        {
            foreach (var d in listeners.ToList()) Host.Guard(() => d.DynamicInvoke(args), d.Target);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void Invoke() => Raise();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void Invoke(T0 a) => Raise(a);
    }
}

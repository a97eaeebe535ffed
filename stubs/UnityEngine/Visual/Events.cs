// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): runtime listeners only, invoked in the order added;
// as in Unity, a listener whose target is a destroyed UnityEngine.Object is skipped.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        /// <summary>
        /// Clears every listener; Unity's version clears only listeners added from script, and in
        /// this stub those are the only kind there is.
        /// </summary>
        public void RemoveAllListeners() { listeners.Clear(); }

        protected static bool Alive(Delegate call)
        {
            UnityEngine.Object target = call.Target as UnityEngine.Object;
            return ReferenceEquals(target, null) || target != null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) if (Alive(a)) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) if (Alive(a)) a(arg0); }
    }
}

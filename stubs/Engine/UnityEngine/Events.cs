// Stand-in for the Unity engine's UnityEngine.Events part: UnityEvent and UnityAction.
// Only runtime listeners exist here (no scenes, so no persistent listeners from the inspector).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners in the order they were added; Invoke runs over a snapshot so a listener may add or remove.
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal Delegate[] Snapshot() { return listeners.ToArray(); }

        public void RemoveAllListeners() { listeners.Clear(); }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
}

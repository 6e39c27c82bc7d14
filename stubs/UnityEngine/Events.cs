// Stand-in for UnityEngine.Events: runtime listeners only; the stand-in holds no calls set up in an
// inspector, so GetPersistentEventCount is 0.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] protected readonly List<Delegate> calls = new List<Delegate>();

        public int GetPersistentEventCount() => 0;
        public void RemoveAllListeners() => calls.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.RemoveAll(c => c.Equals(call));
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.RemoveAll(c => c.Equals(call));
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => calls.RemoveAll(c => c.Equals(call));
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in calls.ToArray()) call(arg0, arg1); }
    }
}

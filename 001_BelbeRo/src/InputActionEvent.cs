/*
 * Extends UnityEvent with zero, one and two arguments to count listeners added at runtime
 * alongside the persistent ones from serialized data. Each class mirrors its added calls in a
 * private list, and MethodSum adds that list's size to GetPersistentEventCount. The count stays
 * right only while listeners are added and removed through the methods defined here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;


namespace BelbeRo
{
    [Serializable]
    public class InputActionEvent : UnityEvent
    {
        private int nonPersistentListenersCount => nonPersistentListeners.Count;
        /// <summary>
        /// Mirrors calls added through this class; the base UnityEvent keeps its own registrations,
        /// which this list does not read.
        /// </summary>
        private readonly List<UnityAction> nonPersistentListeners = new List<UnityAction>();

        public int MethodSum
        {
            get
            {
                // Example: two persistent listeners and three added in code give 5.
                return GetPersistentEventCount() + nonPersistentListenersCount;
            }
        }
        /// <summary>
        /// new hides rather than overrides the base method, so a call made through a UnityEvent
        /// reference skips this list and is not counted.
        /// </summary>
        public new void AddListener(UnityAction call)
        {
            nonPersistentListeners.Add(call);
            base.AddListener(call);
        }
        public new void RemoveListener(UnityAction call)
        {
            // The count is the added calls held, so a call never added leaves it as it is.
            nonPersistentListeners.RemoveAll(c => c.Equals(call));
            // The base removal runs after the list update, so both stores drop the call.
            base.RemoveListener(call);
        }
        public new void RemoveAllListeners()
        {
            nonPersistentListeners.Clear();
            // Afterwards MethodSum equals the persistent count alone, since RemoveAllListeners
            // leaves persistent listeners in place.
            base.RemoveAllListeners();
        }
        public int GetNonPersistentEventCount()
        {
            return nonPersistentListenersCount;
        }
    }

    /// <summary>
    /// Here AddListener is not hidden. Only AddNonPersistantListener updates the list, so a plain
    /// AddListener call goes uncounted.
    /// </summary>
    [Serializable]
    public class InputActionEvent<T0> : UnityEvent<T0>
    {
        private int nonPersistentListenersCount => nonPersistentListeners.Count;
        private readonly List<UnityAction<T0>> nonPersistentListeners = new List<UnityAction<T0>>();
        /// <summary>
        /// 事件方法总数
        /// </summary>
        public int MethodSum
        {
            get
            {
                return GetPersistentEventCount() + nonPersistentListenersCount;
            }
        }
        /// <summary>
		/// 获取非持久化listeners事件方法总数
		/// </summary>
        public int GetNonPersistentEventCount()
        {
            return nonPersistentListenersCount;
        }
        public void AddNonPersistantListener(UnityAction<T0> call)
        {
            AddListener(call);
            nonPersistentListeners.Add(call);
        }
        public void RemoveNonPersistantListener(UnityAction<T0> call)
        {
            RemoveListener(call);
            // RemoveAll drops every equal entry, so a call added twice leaves no entry in the
            // list.
            nonPersistentListeners.RemoveAll(c => c.Equals(call));
        }
    }

    /// <summary>
    /// Uses the same scheme as the one-argument version, for two arguments.
    /// </summary>
    [Serializable]
    public class InputActionEvent<T0, T1> : UnityEvent<T0, T1>
    {
        private int nonPersistentListenersCount => nonPersistentListeners.Count;
        private readonly List<UnityAction<T0, T1>> nonPersistentListeners = new List<UnityAction<T0, T1>>();
        /// <summary>
        /// 事件方法总数
        /// </summary>
        public int MethodSum
        {
            get
            {
                return GetPersistentEventCount() + nonPersistentListenersCount;
            }
        }
        /// <summary>
		/// 获取非持久化listeners事件方法总数
		/// </summary>
		public int GetNonPersistentEventCount()
        {
            return nonPersistentListenersCount;
        }
        public void AddNonPersistantListener(UnityAction<T0, T1> call)
        {
            AddListener(call);
            nonPersistentListeners.Add(call);
        }
        public void RemoveNonPersistantListener(UnityAction<T0, T1> call)
        {
            RemoveListener(call);
            nonPersistentListeners.RemoveAll(c => c.Equals(call));
        }
    }
}

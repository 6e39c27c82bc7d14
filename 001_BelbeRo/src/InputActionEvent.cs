using UnityEngine;
using System;
using UnityEngine.Events;


namespace BelbeRo
{
    /// <summary>
    /// A UnityEvent that counts listeners added at runtime, since UnityEvent exposes only the
    /// persistent count.
    /// </summary>
    [Serializable]
    public class InputActionEvent : UnityEvent
    {
        private int nonPersistentListenersCount = 0;

        public int MethodSum
        {
            get
            {
                return GetPersistentEventCount() + nonPersistentListenersCount;
            }
        }
        /// <summary>
        /// These methods hide the base ones with new, so calls through a UnityEvent reference skip
        /// the count.
        /// </summary>
        public new void AddListener(UnityAction call)
        {
            nonPersistentListenersCount++;
            base.AddListener(call);
        }
        public new void RemoveListener(UnityAction call)
        {
            // Decrements even when the call was never added, so the count can drift or turn
            // negative.
            nonPersistentListenersCount--;
            base.RemoveListener(call);
        }
        public new void RemoveAllListeners()
        {
            nonPersistentListenersCount = 0;
            base.RemoveAllListeners();
        }
        public int GetNonPersistentEventCount()
        {
            return nonPersistentListenersCount;
        }
    }

    [Serializable]
    public class InputActionEvent<T0> : UnityEvent<T0>
    {
        private int nonPersistentListenersCount;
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
        /// <summary>
        /// AddListener is not hidden here, so only this method updates the count.
        /// </summary>
        public void AddNonPersistantListener(UnityAction<T0> call)
        {
            AddListener(call);
            nonPersistentListenersCount++;
        }
        public void RemoveNonPersistantListener(UnityAction<T0> call)
        {
            RemoveListener(call);
            nonPersistentListenersCount--;
        }
    }

    [Serializable]
    public class InputActionEvent<T0, T1> : UnityEvent<T0, T1>
    {
        private int nonPersistentListenersCount;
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
            nonPersistentListenersCount++;
        }
        public void RemoveNonPersistantListener(UnityAction<T0, T1> call)
        {
            RemoveListener(call);
            nonPersistentListenersCount--;
        }
    }
}

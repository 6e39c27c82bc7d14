using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// Base of the generated input classes: keeps the one live instance in Instance and lets the
    /// subclass set itself up in OnAwake.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance { get; private set; }

        private void Awake()
        {
            Instance = (T)this;
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }
    }
}

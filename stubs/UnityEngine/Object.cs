// Stand-in for Unity's object model: Object, ScriptableObject, GameObject, Component and MonoBehaviour.
// Host-side: GameObject.all lists the live game objects (the frame step in Input.cs updates them);
// Object.Destroy removes one.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string objectName = string.Empty;

        public string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) GameObject.all.Remove(go);
        }

        /// <summary>Calls an instance method with no parameters declared anywhere in the object's class chain.</summary>
        internal static bool Call(object target, string method)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(target, null); return true; }
            }
            return false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>As in Unity, Awake and then OnEnable run on the new instance.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var obj = (ScriptableObject)Activator.CreateInstance(type, true);
            Call(obj, "Awake");
            Call(obj, "OnEnable");
            return obj;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        public static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject() : this("GameObject") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        /// <summary>Awake runs at once on an active object, else when the object is activated.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            if (activeSelf) Awake(component);
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) components.ForEach(Awake);
        }

        private static void Awake(Component component)
        {
            if (component.awoken) return;
            component.awoken = true;
            Call(component, "Awake");
        }
    }
}

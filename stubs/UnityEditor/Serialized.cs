// Stand-in for the Unity Editor's serialized-object layer: SerializedObject, SerializedProperty,
// PropertyDrawer and Editor. A property is a path of field names and list indices from the target, over
// the fields Unity serializes; it reads and writes the target itself (marking it dirty), so Update and
// ApplyModifiedProperties have nothing to copy, and after a list changes it reads what now stands there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    /// <summary>
    /// ApplyModifiedProperties returns false even after properties were set, where Unity returns
    /// true when it applied changes; here each property setter has already written the target.
    /// </summary>
    public class SerializedObject
    {
        public UnityEngine.Object targetObject { get; }

        public SerializedObject(UnityEngine.Object obj) { targetObject = obj; }

        public SerializedProperty FindProperty(string propertyPath) => new SerializedProperty(this, new object[0], targetObject.GetType()).FindPropertyRelative(propertyPath);

        public void Update() { }

        public bool ApplyModifiedProperties() => false;
    }

    public class SerializedProperty
    {
        private readonly object[] path;
        private readonly Type type;

        public SerializedObject serializedObject { get; }

        internal SerializedProperty(SerializedObject owner, object[] path, Type type)
        {
            serializedObject = owner;
            this.path = path;
            this.type = type;
        }

        internal Type propertyType => type;

        public string displayName => path.Length == 0 ? string.Empty : path[path.Length - 1] is int i ? "Element " + i : Nicify((string)path[path.Length - 1]);

        /// <summary>
        /// Only capitalizes the first letter and puts a space before each capital, so m_Name
        /// becomes M_ Name, where Unity's nicified name drops the m_ prefix and gives Name.
        /// </summary>
        internal static string Nicify(string name) => string.Concat(name.Select((c, i) => i == 0 ? char.ToUpper(c).ToString() : char.IsUpper(c) ? " " + c : c.ToString()));

        public SerializedProperty FindPropertyRelative(string relativePropertyPath)
        {
            FieldInfo field = Field(type, relativePropertyPath);
            return field == null ? null : new SerializedProperty(serializedObject, path.Append(relativePropertyPath).ToArray(), field.FieldType);
        }

        public SerializedProperty GetArrayElementAtIndex(int index)
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            return new SerializedProperty(serializedObject, path.Append(index).ToArray(), element);
        }

        private static FieldInfo Field(Type type, string name) => JsonUtility.SerializedFields(type).Find(f => f.Name == name);

        /// <summary>
        /// Read-only here, so a list cannot be resized through it as it can with Unity's settable
        /// arraySize; a null or non-list value gives 0.
        /// </summary>
        public int arraySize => (Value as IList)?.Count ?? 0;

        /// <summary>Walks the path from the target; a missing link reads as null.</summary>
        private object Resolve(out object parent)
        {
            parent = null;
            object value = serializedObject.targetObject;
            foreach (object step in path)
            {
                parent = value;
                if (value == null) return null;
                if (step is int index)
                    value = value is IList list && index < list.Count ? list[index] : null;
                else
                    value = Field(value.GetType(), (string)step)?.GetValue(value);
            }
            return value;
        }

        private object Value
        {
            get => Resolve(out _);
            set
            {
                Resolve(out object parent);
                object step = path[path.Length - 1];
                if (parent is IList list) list[(int)step] = value;
                else Field(parent.GetType(), (string)step).SetValue(parent, value);
                EditorUtility.SetDirty(serializedObject.targetObject);
            }
        }

        public int intValue { get => Convert.ToInt32(Value); set => Value = Convert.ChangeType(value, type); }
        public string stringValue { get => (string)Value; set => Value = value; }

        public int enumValueIndex
        {
            get => Array.IndexOf(Enum.GetValues(type), Value);
            set => Value = Enum.GetValues(type).GetValue(value);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomPropertyDrawer : Attribute
    {
        internal readonly Type type;

        public CustomPropertyDrawer(Type type) { this.type = type; }
    }

    public abstract class PropertyDrawer
    {
        public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label) { }

        public virtual float GetPropertyHeight(SerializedProperty property, GUIContent label) => EditorGUIUtility.singleLineHeight;

        private static readonly Dictionary<Type, Type> drawers = new Dictionary<Type, Type>();

        /// <summary>The [CustomPropertyDrawer] for the property's field type, found in the loaded assemblies.</summary>
        internal static PropertyDrawer For(SerializedProperty property)
        {
            // Matches only the exact field type, with no useForChildren option as in Unity; each
            // lookup is cached per type, a null result included.
            if (!drawers.TryGetValue(property.propertyType, out Type drawer))
                drawers[property.propertyType] = drawer = EditorApplication.AllTypes()
                    .FirstOrDefault(t => typeof(PropertyDrawer).IsAssignableFrom(t) && t.GetCustomAttribute<CustomPropertyDrawer>()?.type == property.propertyType);
            return drawer == null ? null : (PropertyDrawer)Activator.CreateInstance(drawer, true);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEditor : Attribute
    {
        internal readonly Type type;

        public CustomEditor(Type inspectedType) { type = inspectedType; }
    }

    public class Editor : ScriptableObject
    {
        public UnityEngine.Object target { get; private set; }
        public SerializedObject serializedObject { get; private set; }

        /// <summary>Makes the [CustomEditor] class for the object's type, else the default inspector.</summary>
        public static Editor CreateEditor(UnityEngine.Object targetObject)
        {
            // Matches the exact type only, with no editorForChildClasses option as in Unity.
            Type type = EditorApplication.AllTypes()
                .FirstOrDefault(t => typeof(Editor).IsAssignableFrom(t) && t.GetCustomAttribute<CustomEditor>()?.type == targetObject.GetType()) ?? typeof(Editor);
            var editor = (Editor)CreateInstance(type);
            editor.target = targetObject;
            editor.serializedObject = new SerializedObject(targetObject);
            return editor;
        }

        /// <summary>
        /// An editable field for each serialized string field that is not [HideInInspector], a text area for
        /// [TextArea]; strings are all that the project's assets show.
        /// </summary>
        public virtual void OnInspectorGUI()
        {
            foreach (FieldInfo field in JsonUtility.SerializedFields(target.GetType()))
            {
                if (field.IsDefined(typeof(HideInInspector)) || field.FieldType != typeof(string)) continue;
                SerializedProperty property = serializedObject.FindProperty(field.Name);
                if (field.IsDefined(typeof(TextAreaAttribute)))
                {
                    EditorGUILayout.LabelField(property.displayName);
                    property.stringValue = EditorGUI.TextArea(GUIState.NextRect(null), property.stringValue, EditorStyles.textArea);
                }
                else
                    property.stringValue = EditorGUILayout.TextField(property.displayName, property.stringValue);
            }
        }

        protected virtual bool ShouldHideOpenButton() => false;
    }
}

// Stand-in for the Unity Editor's IMGUI controls: EditorGUI, EditorGUILayout, EditorGUIUtility,
// EditorStyles and GenericMenu. Controls work as described at the top of UnityEngine's GUI.cs; a Popup or
// EnumPopup click opens a menu of its entries, and the entry the host picks is returned on the next pass.
// Host-side: GenericMenu.open (the open menu, its items) and GenericMenu.Pick(text);
// EditorGUIUtility.objectPicker (the type of the open object picker) and EditorGUIUtility.PickObject(obj).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public sealed class GenericMenu
    {
        public delegate void MenuFunction();

        public class Item
        {
            public string text;
            public bool enabled;
            internal MenuFunction func;

            public override string ToString() => string.IsNullOrEmpty(text) ? "---" : enabled ? text : text + " (disabled)";
        }

        public static GenericMenu open;
        public readonly List<Item> items = new List<Item>();

        /// <summary>
        /// The on flag is ignored here, so no entry is marked as checked, unlike Unity, which shows
        /// a check mark beside such entries.
        /// </summary>
        public void AddItem(GUIContent content, bool on, MenuFunction func) => items.Add(new Item { text = content.text, enabled = true, func = func });
        public void AddDisabledItem(GUIContent content) => items.Add(new Item { text = content.text });
        public void AddSeparator(string path) => items.Add(new Item { text = string.Empty });
        public void ShowAsContext() => open = this;

        /// <summary>Picks an enabled entry of the open menu, which closes it and runs the entry.</summary>
        public static void Pick(string text)
        {
            Item item = open?.items.Find(i => i.text == text && i.enabled);
            if (item == null) throw new ArgumentException("No enabled menu entry " + text);
            open = null;
            item.func();
        }
    }

    public static class EditorGUI
    {
        public struct DisabledScope : IDisposable
        {
            private readonly bool wasEnabled;

            public DisabledScope(bool disabled)
            {
                wasEnabled = GUI.enabled;
                GUI.enabled = wasEnabled && !disabled;
            }

            public void Dispose() => GUI.enabled = wasEnabled;
        }

        public class ChangeCheckScope : IDisposable
        {
            private readonly bool wasChanged;

            public ChangeCheckScope()
            {
                wasChanged = GUI.changed;
                GUI.changed = false;
            }

            public bool changed => GUI.changed;

            public void Dispose() => GUI.changed |= wasChanged;
        }

        public static void LabelField(Rect position, string label) => GUIState.Record("label", label, null, position);
        /// <summary>
        /// The style is ignored in this stub, unlike Unity, which draws the label with it.
        /// </summary>
        public static void LabelField(Rect position, string label, GUIStyle style) => LabelField(position, label);

        public static string TextField(Rect position, GUIContent label, string text) => TextField(position, label.text, text);

        internal static string TextField(Rect position, string label, string text)
        {
            string edited = GUIState.EditText(position, text);
            GUIState.Record("field", label, edited, position);
            return edited;
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            string edited = GUIState.EditText(position, text);
            GUIState.Record("textarea", string.Empty, edited, position);
            return edited;
        }

        /// <summary>Returns the typed number, or the old value while the text does not parse.</summary>
        public static float FloatField(Rect position, string label, float value)
        {
            string text = TextField(position, label, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float parsed) ? parsed : value;
        }

        public static int IntField(Rect position, string label, int value)
        {
            return int.TryParse(TextField(position, label, value.ToString()), out int parsed) ? parsed : value;
        }

        public static bool Toggle(Rect position, string label, bool value)
        {
            GUIState.Record("toggle", label, value ? "on" : "off", position);
            if (!GUIState.TakeClick(position)) return value;
            GUI.changed = true;
            return !value;
        }

        public static int Popup(Rect position, int selectedIndex, string[] displayedOptions) => Popup(position, null, selectedIndex, displayedOptions);

        public static int Popup(Rect position, string label, int selectedIndex, string[] displayedOptions)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            EditorWindow window = EditorWindow.current;
            if (window.picks.TryGetValue(id, out int picked))
            {
                window.picks.Remove(id);
                GUI.changed = picked != selectedIndex;
                selectedIndex = picked;
            }
            string shown = selectedIndex >= 0 && selectedIndex < displayedOptions.Length ? displayedOptions[selectedIndex] : string.Empty;
            GUIState.Record("popup", label ?? shown, label == null ? null : shown, position);
            if (GUIState.TakeClick(position))
            {
                var menu = new GenericMenu();
                for (int i = 0; i < displayedOptions.Length; i++)
                {
                    int index = i;
                    menu.AddItem(new GUIContent(displayedOptions[i]), i == selectedIndex, () =>
                    {
                        window.picks[id] = index;
                        window.Repaint();
                    });
                }
                menu.ShowAsContext();
            }
            return selectedIndex;
        }

        public static Enum EnumPopup(Rect position, string label, Enum selected)
        {
            Array values = Enum.GetValues(selected.GetType());
            int index = Popup(position, label, Array.IndexOf(values, selected), Enum.GetNames(selected.GetType()));
            return (Enum)values.GetValue(index);
        }

        public static bool DropdownButton(Rect position, GUIContent content, FocusType focusType, GUIStyle style)
        {
            GUIState.Record("dropdown", content.text, null, position);
            return GUIState.TakeClick(position);
        }

        public static void PropertyField(Rect position, SerializedProperty property)
        {
            PropertyDrawer drawer = PropertyDrawer.For(property);
            if (drawer != null) drawer.OnGUI(position, property, new GUIContent(property.displayName));
            else LabelField(position, property.displayName);
        }

        public static float GetPropertyHeight(SerializedProperty property)
        {
            PropertyDrawer drawer = PropertyDrawer.For(property);
            return drawer != null ? drawer.GetPropertyHeight(property, new GUIContent(property.displayName)) : EditorGUIUtility.singleLineHeight;
        }
    }

    public static class EditorGUILayout
    {
        public class HorizontalScope : IDisposable
        {
            public HorizontalScope() => GUIState.BeginHorizontal();
            public void Dispose() => GUIState.EndHorizontal();
        }

        public class ScrollViewScope : IDisposable
        {
            /// <summary>
            /// scrollPosition only echoes the value passed in, and Dispose does nothing. Unity's
            /// scope begins and ends a real scroll view, and its scrollPosition follows the user's
            /// scrolling.
            /// </summary>
            public Vector2 scrollPosition { get; }

            public ScrollViewScope(Vector2 scrollPosition) { this.scrollPosition = scrollPosition; }

            public void Dispose() { }
        }

        public static string TextField(string label, string text) => EditorGUI.TextField(GUIState.NextRect(null), label, text);

        public static void LabelField(string label, params GUILayoutOption[] options) => EditorGUI.LabelField(GUIState.NextRect(options), label);
    }

    public static class EditorGUIUtility
    {
        public static float singleLineHeight => 18;
        public static float standardVerticalSpacing => 2;

        public static Type objectPicker { get; private set; }
        private static UnityEngine.Object pickedObject;
        private static int pickerControlID;
        private static EditorWindow pickerWindow;

        public static GUIContent TrTextContent(string text, string tooltip = null) => new GUIContent(text, tooltip);

        public static Event CommandEvent(string commandName) => new Event { type = EventType.ExecuteCommand, commandName = commandName };

        public static void ShowObjectPicker<T>(UnityEngine.Object obj, bool allowSceneObjects, string searchFilter, int controlID) where T : UnityEngine.Object
        {
            objectPicker = typeof(T);
            pickedObject = obj;
            pickerControlID = controlID;
            pickerWindow = EditorWindow.current ?? EditorWindow.front;
        }

        public static UnityEngine.Object GetObjectPickerObject() => pickedObject;
        public static int GetObjectPickerControlID() => pickerControlID;

        /// <summary>Host-side: the user picks obj in the open picker; the window that opened it hears of it.</summary>
        public static void PickObject(UnityEngine.Object obj)
        {
            if (objectPicker == null || !objectPicker.IsInstanceOfType(obj)) throw new ArgumentException("No object picker open for " + obj);
            objectPicker = null;
            pickedObject = obj;
            pickerWindow.SendEvent(CommandEvent("ObjectSelectorUpdated"));
        }
    }

    public static class EditorStyles
    {
        /// <summary>
        /// Every style here is a blank GUIStyle apart from one alignment, so boldLabel is not bold
        /// and none has Unity's fonts, padding or backgrounds.
        /// </summary>
        public static GUIStyle textArea { get; } = new GUIStyle();
        public static GUIStyle centeredGreyMiniLabel { get; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
        public static GUIStyle miniButton { get; } = new GUIStyle();
        public static GUIStyle miniButtonLeft { get; } = new GUIStyle();
        public static GUIStyle miniButtonRight { get; } = new GUIStyle();
        public static GUIStyle boldLabel { get; } = new GUIStyle();
        public static GUIStyle label { get; } = new GUIStyle();
    }
}

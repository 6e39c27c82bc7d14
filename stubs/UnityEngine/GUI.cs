// Stand-in for Unity's IMGUI. There are no pixels: in each pass a window keeps what its controls drew,
// each with its text, value and rect, and that list (GUIState.screen) is the window's screen, which the
// host prints and finds things on. Input comes only through Event.current; a control takes an event only
// while GUI.enabled, and uses it when it takes it (a MouseDown inside its rect, or a KeyDown for the
// field that has keyboard focus).
// Host-side: GUIState (one per window: its screen, keyboard focus and plain row layout) and Drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout, DragPerform, Used, ExecuteCommand, ContextClick }

    public enum FocusType { Passive }

    public class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool shift { get; set; }
        public string commandName { get; set; } = string.Empty;

        public void Use() => type = EventType.Used;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent() : this(string.Empty) { }
        public GUIContent(string text, string tooltip = "") { this.text = text; }
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; wordWrap = other.wordWrap; }

        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
        {
            GUIState.Record("text", text, null, position);
        }
    }

    public class GUILayoutOption
    {
        internal readonly float width;
        internal GUILayoutOption(float width) { this.width = width; }
    }

    /// <summary>One thing a control drew.</summary>
    public class Drawn
    {
        public string Kind;
        public string Text;
        public string Value;
        public Rect Rect;
        public bool Enabled;

        public override string ToString() => $"[{Kind}{(Enabled ? "" : ", disabled")}] {Text}{(Value == null ? "" : " = " + Value)}";
    }

    /// <summary>A window's IMGUI state; the window makes it current for each pass.</summary>
    public class GUIState
    {
        public static GUIState current;

        public List<Drawn> screen = new List<Drawn>();
        public int keyboardControl;
        public Rect area;
        internal string editText;
        internal int lastControlID;
        private List<Drawn> drawing = new List<Drawn>();
        private float layoutY;
        private float rowX = -1;
        private Rect row;
        private int group;
        private readonly Dictionary<int, (float fixedWidth, int flexible)> lastGroups = new Dictionary<int, (float, int)>(), groups = new Dictionary<int, (float, int)>();

        public void BeginPass(Rect area)
        {
            this.area = area;
            drawing = new List<Drawn>();
            lastControlID = 0;
            layoutY = 0;
            group = 0;
            groups.Clear();
            GUI.enabled = true;
            GUI.changed = false;
            current = this;
        }

        public void EndPass()
        {
            screen = drawing;
            lastGroups.Clear();
            foreach (var g in groups) lastGroups.Add(g.Key, g.Value);
        }

        internal static void Record(string kind, string text, string value, Rect rect)
        {
            // Unnamed buttons still show, so that a host can click them.
            if (current == null || (string.IsNullOrEmpty(text) && value == null && kind != "button")) return;
            current.drawing.Add(new Drawn { Kind = kind, Text = text ?? string.Empty, Value = value, Rect = rect, Enabled = GUI.enabled });
        }

        /// <summary>Layout: each control takes the next row, full width; in a horizontal group they share one row.</summary>
        internal static Rect NextRect(GUILayoutOption[] options)
        {
            GUIState s = current;
            float width = options != null && options.Length > 0 ? options[0].width : -1;
            if (s.rowX < 0)
            {
                Rect r = new Rect(0, s.layoutY, s.area.width, 18);
                s.layoutY += 20;
                return width < 0 ? r : new Rect(r.x, r.y, width, r.height);
            }
            s.groups.TryGetValue(s.group, out var now);
            s.groups[s.group] = width < 0 ? (now.fixedWidth, now.flexible + 1) : (now.fixedWidth + width, now.flexible);
            if (width < 0)
            {
                s.lastGroups.TryGetValue(s.group, out var last);
                width = (s.row.width - last.fixedWidth) / Math.Max(1, last.flexible);
            }
            Rect rect = new Rect(s.rowX, s.row.y, width, s.row.height);
            s.rowX += width;
            return rect;
        }

        internal static void BeginHorizontal()
        {
            current.row = NextRect(null);
            current.rowX = current.row.x;
        }

        internal static void EndHorizontal()
        {
            current.rowX = -1;
            current.group++;
        }

        /// <summary>A MouseDown inside rect, while enabled, is taken and used.</summary>
        internal static bool TakeClick(Rect rect)
        {
            Event e = Event.current;
            if (!GUI.enabled || e == null || e.type != EventType.MouseDown || !rect.Contains(e.mousePosition)) return false;
            e.Use();
            return true;
        }

        /// <summary>A text field: a click focuses it, then typed characters edit it (Backspace deletes one).</summary>
        internal static string EditText(Rect rect, string text)
        {
            GUIState s = current;
            int id = ++s.lastControlID;
            if (TakeClick(rect))
            {
                s.keyboardControl = id;
                s.editText = text ?? string.Empty;
            }
            Event e = Event.current;
            if (s.keyboardControl != id) return text;
            string typed = GUI.enabled && e.type == EventType.KeyDown ? Typed(s.editText, e) : null;
            if (typed != null)
            {
                s.editText = typed;
                e.Use();
                GUI.changed = true;
            }
            return s.editText;
        }

        /// <summary>The text after a KeyDown: Backspace deletes the last character, a character is added; null for other keys.</summary>
        internal static string Typed(string text, Event e)
        {
            if (e.keyCode == KeyCode.Backspace) return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            return e.character != '\0' ? text + e.character : null;
        }
    }

    public static class GUI
    {
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }

        public static bool Button(Rect position, string text) => Button(position, new GUIContent(text));
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text));

        public static bool Button(Rect position, GUIContent content)
        {
            GUIState.Record("button", content.text, null, position);
            return GUIState.TakeClick(position);
        }

        public class ScrollViewScope : IDisposable
        {
            public Vector2 scrollPosition { get; }

            public ScrollViewScope(Rect position, Vector2 scrollPosition, Rect viewRect) { this.scrollPosition = scrollPosition; }

            public void Dispose() { }
        }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => Button(new GUIContent(text), options);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Button(GUIState.NextRect(options), content);
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
    }

    public static class GUIUtility
    {
        public static int GetControlID(FocusType focus) => ++GUIState.current.lastControlID;
    }
}

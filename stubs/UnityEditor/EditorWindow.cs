// Stand-in for the Unity Editor's windows: EditorWindow, PopupWindow and PopupWindowContent.
// Host-side: EditorWindow.windows (the open windows, the last one in front) and EditorWindow.front;
// window.gui.screen is what the window's last pass drew, window.notification what it last showed;
// the host delivers an input event with front.SendEvent(e) and then calls Repaint() to redraw.
// As Unity lays out before each event, a window's first event is preceded by a Layout pass, so that its
// layout rows already have their widths; a MouseDown takes keyboard focus from the focused field unless
// it lands on that field. A click anywhere closes the open menu.
// InspectorWindow.Inspect(obj) shows an object's inspector as the front window.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public class EditorWindow : ScriptableObject
    {
        public static readonly List<EditorWindow> windows = new List<EditorWindow>();
        public static EditorWindow front => windows.Count > 0 ? windows[windows.Count - 1] : null;
        internal static EditorWindow current;
        private static readonly List<(EditorWindow window, Event e)> queue = new List<(EditorWindow, Event)>();

        public readonly GUIState gui = new GUIState();
        internal readonly Dictionary<int, int> picks = new Dictionary<int, int>();
        public string notification;
        private bool laidOut;

        public Rect position { get; set; } = new Rect(0, 0, 800, 500);
        public Vector2 minSize { get; set; }
        public Vector2 maxSize { get; set; }
        public GUIContent titleContent { get; set; } = new GUIContent();

        public static T GetWindow<T>() where T : EditorWindow => GetWindow<T>(null);

        public static T GetWindow<T>(string title) where T : EditorWindow
        {
            T window = (T)windows.Find(w => w.GetType() == typeof(T)) ?? CreateInstance<T>();
            if (title != null) window.titleContent = new GUIContent(title);
            window.Show();
            return window;
        }

        public static void FocusWindowIfItsOpen(Type windowType)
        {
            windows.FindLast(w => w.GetType() == windowType)?.Show();
        }

        public void Show()
        {
            windows.Remove(this);
            windows.Add(this);
        }

        /// <summary>Shown in front like any window; nothing blocks.</summary>
        public void ShowModalUtility() => Show();

        public void Close()
        {
            windows.Remove(this);
            Call(this, "OnDisable");
        }

        public void ShowNotification(GUIContent notification) => this.notification = notification.text;

        /// <summary>Delivered once the pass under way has ended, else at once.</summary>
        public bool SendEvent(Event e)
        {
            if (current != null) queue.Add((this, e));
            else Deliver(e);
            return true;
        }

        /// <summary>A Repaint pass; asked for during a pass, it has nothing to add.</summary>
        public void Repaint()
        {
            if (current == null) Deliver(new Event { type = EventType.Repaint });
        }

        private void Deliver(Event e)
        {
            if (!windows.Contains(this)) return;
            if (!laidOut)
            {
                laidOut = true;
                Deliver(new Event { type = EventType.Layout });
            }
            if (e.type == EventType.MouseDown || e.type == EventType.KeyDown || e.type == EventType.ContextClick) notification = null;
            if (e.type == EventType.MouseDown) gui.keyboardControl = 0;
            if (e.type == EventType.MouseDown || e.type == EventType.ContextClick) GenericMenu.open = null;
            Event previous = Event.current;
            current = this;
            gui.BeginPass(new Rect(0, 0, position.width, position.height));
            Event.current = e;
            try
            {
                DrawGUI();
            }
            catch (Exception exception)
            {
                // As in Unity, an exception in a pass is logged and the editor goes on.
                Debug.LogError(exception.InnerException ?? exception);
            }
            finally
            {
                gui.EndPass();
                GUIState.current = null;
                Event.current = previous;
                current = null;
            }
            while (queue.Count > 0)
            {
                var next = queue[0];
                queue.RemoveAt(0);
                next.window.Deliver(next.e);
            }
        }

        internal virtual void DrawGUI() => Call(this, "OnGUI");
    }

    public abstract class PopupWindowContent
    {
        public EditorWindow editorWindow { get; internal set; }

        public abstract void OnGUI(Rect rect);
        public virtual Vector2 GetWindowSize() => new Vector2(200, 200);
        public virtual void OnOpen() { }
    }

    /// <summary>The content gets its own window in front, sized by GetWindowSize, until it is closed.</summary>
    public class PopupWindow : EditorWindow
    {
        private PopupWindowContent content;

        public static void Show(Rect activatorRect, PopupWindowContent windowContent)
        {
            var window = CreateInstance<PopupWindow>();
            window.content = windowContent;
            window.titleContent = new GUIContent(windowContent.GetType().Name);
            windowContent.editorWindow = window;
            windowContent.OnOpen();
            Vector2 size = windowContent.GetWindowSize();
            window.position = new Rect(activatorRect.x, activatorRect.yMax, size.x, size.y);
            window.Show();
        }

        internal override void DrawGUI() => content.OnGUI(new Rect(0, 0, position.width, position.height));
    }

    /// <summary>Host-side: an object's inspector ([CustomEditor] or the default one) as a window.</summary>
    public class InspectorWindow : EditorWindow
    {
        private Editor editor;

        public static InspectorWindow Inspect(UnityEngine.Object target)
        {
            var window = GetWindow<InspectorWindow>(target.name);
            window.editor = Editor.CreateEditor(target);
            return window;
        }

        internal override void DrawGUI() => editor.OnInspectorGUI();
    }
}

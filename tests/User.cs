using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Tests
{
    /// <summary>
    /// Drives the editor stand-in as a user does: clicks at what the front window shows, picks menu
    /// entries, types. Assets live in a fresh project folder, the current folder.
    /// </summary>
    internal static class User
    {
        static User()
        {
            string project = Path.Combine(Path.GetTempPath(), "belbero-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(project, "Assets"));
            Directory.SetCurrentDirectory(project);
        }

        /// <summary>Closes every window and menu left by an earlier test.</summary>
        public static void Reset()
        {
            EditorWindow.windows.ToList().ForEach(w => w.Close());
            GenericMenu.open = null;
        }

        public static EditorWindow Front => EditorWindow.front;

        public static List<Drawn> Screen()
        {
            Front.Repaint();
            return Front.gui.screen;
        }

        public static Drawn Find(string text, int n = 1)
        {
            List<Drawn> found = Screen().Where(d => d.Text == text).ToList();
            if (found.Count < n) throw new InvalidOperationException($"Nothing shows '{text}' in {Front.titleContent.text}: {string.Join("; ", Front.gui.screen)}");
            return found[n - 1];
        }

        public static bool Shows(string text) => Screen().Any(d => d.Text == text);

        public static string Value(string text) => Find(text).Value;

        public static void Click(string text, int n = 1, int button = 0, int clicks = 1)
        {
            Vector2 at = Find(text, n).Rect.center;
            EditorWindow window = Front;
            window.SendEvent(new Event { type = EventType.MouseDown, mousePosition = at, button = button, clickCount = clicks });
            window.SendEvent(new Event { type = EventType.MouseUp, mousePosition = at, button = button });
        }

        /// <summary>A context click on the text, or on the empty space at the window's bottom left.</summary>
        public static void RightClick(string text = null)
        {
            Vector2 at = text == null ? new Vector2(20, Front.position.height - 20) : Find(text).Rect.center;
            Front.SendEvent(new Event { type = EventType.ContextClick, mousePosition = at });
        }

        public static void Choose(string entry) => GenericMenu.Pick(entry);

        public static void Type(string text)
        {
            foreach (char c in text) Front.SendEvent(new Event { type = EventType.KeyDown, character = c });
        }

        public static void Key(KeyboardKeyCode key)
        {
            Front.SendEvent(new Event { type = EventType.KeyDown, keyCode = (KeyCode)key });
            Front?.SendEvent(new Event { type = EventType.KeyUp, keyCode = (KeyCode)key });
        }

        /// <summary>Drags one row onto another at a height within it: 0.5 its middle, 0.1 its top, 0.9 its bottom.</summary>
        public static void Drag(string from, string to, float at = 0.5f)
        {
            Rect source = Find(from).Rect, target = Find(to).Rect;
            Front.SendEvent(new Event { type = EventType.MouseDown, mousePosition = source.center, clickCount = 1 });
            Front.SendEvent(new Event { type = EventType.MouseDrag, mousePosition = source.center });
            Front.SendEvent(new Event { type = EventType.DragPerform, mousePosition = new Vector2(target.center.x, target.y + target.height * at) });
        }
    }
}

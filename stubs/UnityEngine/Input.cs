// Stand-in for Unity's Input and Time.
// Host-side members: Input.Press / Input.Release (a key or mouse button, as a KeyCode), Input.MoveMouse,
// Input.Scroll, and Time.NextFrame(deltaTime). What the host does between two frames shows in the next
// frame: a key pressed is down (GetKeyDown) in that frame only, released is up (GetKeyUp) in that frame
// only, and mouse movement and scroll last that one frame. NextFrame advances Time.time and
// Time.frameCount, samples the input, then calls Update on each active MonoBehaviour that declares one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<KeyCode, bool>> pending = new List<KeyValuePair<KeyCode, bool>>();
        private static Vector2 mouseDelta, pendingMouseDelta, scrollDelta, pendingScrollDelta;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static Vector2 mouseScrollDelta => scrollDelta;

        /// <summary>Only the axes the project reads are set up; any other name throws, as in Unity.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static void Press(KeyCode key) => pending.Add(new KeyValuePair<KeyCode, bool>(key, true));
        public static void Release(KeyCode key) => pending.Add(new KeyValuePair<KeyCode, bool>(key, false));
        public static void MoveMouse(float dx, float dy) => pendingMouseDelta += new Vector2(dx, dy);
        public static void Scroll(float dy) => pendingScrollDelta += new Vector2(0, dy);

        internal static void Sample()
        {
            down.Clear();
            up.Clear();
            foreach (var change in pending)
            {
                if (change.Value && held.Add(change.Key)) down.Add(change.Key);
                if (!change.Value && held.Remove(change.Key)) up.Add(change.Key);
            }
            pending.Clear();
            mouseDelta = pendingMouseDelta;
            scrollDelta = pendingScrollDelta;
            pendingMouseDelta = pendingScrollDelta = Vector2.zero;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        public static void NextFrame(float deltaTime)
        {
            time += deltaTime;
            frameCount++;
            Input.Sample();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeSelf) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && c.awoken) Object.Call(c, "Update");
            }
        }
    }
}

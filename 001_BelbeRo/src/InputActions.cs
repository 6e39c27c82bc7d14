/*
 * Declares the serializable base class for input actions, which carries only a name, and the
 * per-reading axis record, whose fields only this assembly can set.
 */
using UnityEngine;
using System;

namespace BelbeRo
{
    [Serializable]
    public abstract class InputActionBase
    {
        public string name;
    }
    [Serializable]
    public struct InputAxisInfo
    {
        internal bool useButtonAsAxis;
        internal AxisType type;
        internal KeyboardKeyCode keyboardKey;
        internal MouseKeyCode mouseKey;
        internal XboxButton xboxKey;
        internal float value;
        public float Value => value;
    }
}

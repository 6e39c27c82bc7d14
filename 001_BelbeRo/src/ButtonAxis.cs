/*
 * Holds one button from a keyboard, mouse or Xbox controller and reads it as 1 while held or 0
 * otherwise. The SetButtonAsAxis overloads keep only one code set and record its device in type.
 * ToString and ButtonType use that device, while Value looks only at the codes.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    public class ButtonAxis
    {
        [SerializeField] KeyboardKeyCode keyboardKey;
        [SerializeField] MouseKeyCode mouseKey;
        [SerializeField] XboxButton xboxKey;
        /// <summary>
        /// Tracks the device of the last SetButtonAsAxis call; it starts as Keyboard even though no
        /// key is set.
        /// </summary>
        [SerializeField] InputDevice type;
        public float Value
        {
            get
            {
                // Checks keyboard, then mouse, then Xbox; with all three None the button reads 0.
                if (keyboardKey != KeyboardKeyCode.None) return GInput.GetKeyboardKey(keyboardKey)?1:0;
                if (mouseKey != MouseKeyCode.None) return GInput.GetMouseKey(mouseKey) ? 1 : 0;
                if (xboxKey != XboxButton.None) return GInput.GetXboxButton(xboxKey) ? 1 : 0;
                return 0;
            }
        }
        public Type ButtonType
        {
            get
            {
                return type.ToKeyCodeType();
            }
        }
        public ButtonAxis()
        {
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = MouseKeyCode.None;
            xboxKey = XboxButton.None;
            type = InputDevice.Keyboard;
        }

        public KeyboardKeyCode KeyboardKey { get { return keyboardKey; } }
        public MouseKeyCode MouseKey { get { return mouseKey; } }
        public XboxButton XboxKey { get { return xboxKey; } }

        public override string ToString()
        {
            // Names the key of the recorded device. For a device outside the three cases it falls
            // back to the default object string.
            switch (type)
            {
                case InputDevice.Keyboard:
					return keyboardKey.ToString();
				case InputDevice.Mouse:
					return mouseKey.ToString();
				case InputDevice.XboxOneController:
					return xboxKey.ToString();
                default:
                    return base.ToString();
            }
        }
        public void SetButtonAsAxis(object key)
        {
            // The checks are separate ifs, but a runtime type equals at most one of them, so at
            // most one overload runs. Other types leave the button unchanged, and a null key
            // throws at GetType.
            Type t = key.GetType();
            if (t ==typeof(KeyboardKeyCode))
                SetButtonAsAxis((KeyboardKeyCode)key);
            if (t == typeof(MouseKeyCode))
                SetButtonAsAxis((MouseKeyCode)key);
            if (t == typeof(XboxButton))
                SetButtonAsAxis((XboxButton)key);
        }
        /// <summary>
        /// Each typed overload clears the other two codes, so Value's order never has to choose
        /// between devices.
        /// </summary>
        public void SetButtonAsAxis(KeyboardKeyCode key)
        {
            keyboardKey = key;
            mouseKey = MouseKeyCode.None;
            xboxKey = XboxButton.None;
            type = InputDevice.Keyboard;

        }
        public void SetButtonAsAxis(MouseKeyCode key)
        {
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = key; 
            xboxKey = XboxButton.None;
            type =  InputDevice.Mouse;
        }
        public void SetButtonAsAxis(XboxButton key)
        {
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = MouseKeyCode.None;
            xboxKey = key;
            type = InputDevice.XboxOneController;
        }
        
    }
}

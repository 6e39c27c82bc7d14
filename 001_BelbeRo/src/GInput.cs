/*
 * Wraps Unity's legacy Input class and an XInput layer for player one behind one static API:
 * per-key checks, scans for any pressed key, axis reads, controller vibration and detection of
 * which device is in use. KeyboardKeyCode and MouseKeyCode values are cast straight to
 * UnityEngine.KeyCode, so their numbers must equal the matching KeyCode members. Every Xbox query
 * goes to PlayerIndex.One. Input is polled on each call, and lastInputType is the only state kept
 * between calls.
 */
using UnityEngine;
using System;
using XInputDotNetPure;

namespace BelbeRo
{
    public static class GInput
    {
        /// <summary>
        /// The last device seen by GetCurrentInputType; it is kept so that a call with no input
        /// still reports the previous device.
        /// </summary>
        private static InputDevice lastInputType;
        /// <summary>
        /// May poll every keyboard, mouse and Xbox input; the || stops at the first device found in
        /// use.
        /// </summary>
        public static bool AnyInput => AnyMouseUse || AnyKeyboardUse || AnyXboxControllerUse;
        public static InputDevice GetCurrentInputType()
        {
            // The checks run keyboard, mouse, Xbox, and each later hit overwrites the earlier one,
            // so when several devices are active together the controller wins over the mouse and
            // the mouse over the keyboard.
            if (AnyKeyboardUse) lastInputType = InputDevice.Keyboard;
            if (AnyMouseUse) lastInputType = InputDevice.Mouse;
            if (AnyXboxControllerUse) lastInputType = InputDevice.XboxOneController;
            return lastInputType;
        }
        public static string GetCurrentInputName()
        {
            string inputName = string.Empty;
            // AnyInput gates the checks below, which run in a fixed priority: scroll, mouse
            // movement, keyboard key, mouse button, Xbox button, Xbox axis. An empty string means
            // nothing was found.
            if (AnyInput)
            {
                float scroll = UnityEngine.Input.mouseScrollDelta.y;
                if (scroll > 0) return "MouseScrollUp";
                if (scroll < 0) return "MouseScrollDown";
                if (GetMouseMove() != Vector2.zero) return "MouseMove";
                KeyboardKeyCode keyboardKeyCode = GetAnyKeyboardKey();
                if (keyboardKeyCode != KeyboardKeyCode.None) return keyboardKeyCode.ToString();
                MouseKeyCode mouseKeyCode = GetAnyMouseKey();
                if (mouseKeyCode != MouseKeyCode.None) return mouseKeyCode.ToString();

                XboxButton xboxButton = GetAnyXboxButton();
                // Xbox names get a prefix, so a controller button or axis named N comes back as
                // XboxButtonN or XboxAxisN and cannot be mistaken for a key name.
                if (xboxButton != XboxButton.None) return string.Format("XboxButton{0}", xboxButton);
                foreach (XboxAxis xboxAxis in System.Enum.GetValues(typeof(XboxAxis)))
                {
                    if (GetXboxAxis(xboxAxis) != 0) return string.Format("XboxAxis{0}", xboxAxis);
                }
            }
            return inputName;
        }
        /// <summary>
        /// Same order as GetCurrentInputName without the mouse-movement check, so while the mouse
        /// only moves, AnyInput is true yet the result is an empty string.
        /// </summary>
        public static string GetCurrentInputNameWithoutMouseMove()
        {
            string inputName = string.Empty;
            if (AnyInput)
            {
                float scroll = UnityEngine.Input.mouseScrollDelta.y;
                if (scroll > 0) return "MouseScrollUp";
                if (scroll < 0) return "MouseScrollDown";
                KeyboardKeyCode keyboardKeyCode = GetAnyKeyboardKey();
                if (keyboardKeyCode != KeyboardKeyCode.None) return keyboardKeyCode.ToString();
                MouseKeyCode mouseKeyCode = GetAnyMouseKey();
                if (mouseKeyCode != MouseKeyCode.None) return mouseKeyCode.ToString();
                XboxButton xboxButton = GetAnyXboxButton();
                if (xboxButton != XboxButton.None) return string.Format("XboxButton{0}", xboxButton);
                foreach (XboxAxis xboxAxis in System.Enum.GetValues(typeof(XboxAxis)))
                {
                    if (GetXboxAxis(xboxAxis) != 0) return string.Format("XboxAxis{0}", xboxAxis);
                }
            }
            return inputName;
        }
        public static float GetAxisValue(AxisType axisType)
        {
            // Maps each AxisType to its source; a value with no case here reads 0.
            switch (axisType)
            {
                case AxisType.MouseX:
                    return GetMouseMove().x;
                case AxisType.MouseY:
                    return GetMouseMove().y;
                case AxisType.XboxLX:
                    return GetXboxAxis(XboxAxis.LX);
                case AxisType.XboxLY:
                    return GetXboxAxis(XboxAxis.LY);
                case AxisType.XboxRX:
                    return GetXboxAxis(XboxAxis.RX);
                case AxisType.XboxRY:
                    return GetXboxAxis(XboxAxis.RY);
                case AxisType.XboxLT:
                    return GetXboxAxis(XboxAxis.LT);
                case AxisType.XboxRT:
                    return GetXboxAxis(XboxAxis.RT);
                case AxisType.MouseScroll:
                    return GetMouseScrollWheel();
            }
            return 0;
        }
        #region KEYBOARD
        public static KeyboardKeyCode GetAnyKeyboardKeyDown()
        {
            // Enum.GetValues yields members in ascending value order, so when several keys are
            // down the one with the lowest value is returned; None is skipped.
            foreach (KeyboardKeyCode k in System.Enum.GetValues(typeof(KeyboardKeyCode)))
            {
                if (k == KeyboardKeyCode.None) continue;
                if (UnityEngine.Input.GetKeyDown((KeyCode)k)) return k;
            }
            return KeyboardKeyCode.None;
        }
        public static KeyboardKeyCode GetAnyKeyboardKey()
        {
            foreach (KeyboardKeyCode k in System.Enum.GetValues(typeof(KeyboardKeyCode)))
            {
                if (k == KeyboardKeyCode.None) continue;
                if (UnityEngine.Input.GetKey((KeyCode)k)) return k;
            }
            return KeyboardKeyCode.None;
        }
        public static KeyboardKeyCode GetAnyKeyboardKeyUp()
        {
            foreach (KeyboardKeyCode k in System.Enum.GetValues(typeof(KeyboardKeyCode)))
            {
                if (k == KeyboardKeyCode.None) continue;
                if (UnityEngine.Input.GetKeyUp((KeyCode)k)) return k;
            }
            return KeyboardKeyCode.None;
        }
        public static bool GetKeyboardKeyDown(KeyboardKeyCode keyCode)
        {
            return UnityEngine.Input.GetKeyDown((KeyCode)keyCode);
        }
        public static bool GetKeyboardKey(KeyboardKeyCode keyCode)
        {
            return UnityEngine.Input.GetKey((KeyCode)keyCode);
        }
        public static bool GetKeyboardKeyUp(KeyboardKeyCode keyCode)
        {
            return UnityEngine.Input.GetKeyUp((KeyCode)keyCode);
        }
        /// <summary>
        /// Counts held keys only, since it rests on GetAnyKeyboardKey.
        /// </summary>
        public static bool AnyKeyboardUse => GetAnyKeyboardKey() != KeyboardKeyCode.None;
        #endregion
        #region MOUSE
        /// <summary>
        /// Vertical wheel delta for this frame; a positive value is read as scroll up by
        /// GetCurrentInputName.
        /// </summary>
        public static float GetMouseScrollWheel()
        {
            return UnityEngine.Input.mouseScrollDelta.y;
        }
        public static Vector2 GetMouseMove()
        {
            Vector2 _v2 = Vector2.zero;
            // Mouse X and Mouse Y are Input Manager axis names, and Unity's GetAxis throws
            // ArgumentException if the project does not define them.
            _v2.x = UnityEngine.Input.GetAxis("Mouse X");
            _v2.y = UnityEngine.Input.GetAxis("Mouse Y");
            return _v2;
        }
        /// <summary>
        /// Horizontal and Vertical read the same axes as GetMouseMove, and Scroll reads the wheel
        /// delta; an unhandled value gives 0.
        /// </summary>
        public static float GetMouseAxis(MouseAxis axis)
        {
            switch (axis)
            {
                case MouseAxis.Horizontal:
                    return UnityEngine.Input.GetAxis("Mouse X");
                case MouseAxis.Vertical:
                    return UnityEngine.Input.GetAxis("Mouse Y");
                case MouseAxis.Scroll:
                    return UnityEngine.Input.mouseScrollDelta.y;
            }
            return 0;
        }

        public static MouseKeyCode GetAnyMouseKeyDown()
        {
            foreach (MouseKeyCode k in System.Enum.GetValues(typeof(MouseKeyCode)))
            {
                if (k == MouseKeyCode.None) continue;
                // Mouse buttons are read through GetKey, which works because KeyCode has members
                // for mouse buttons; this relies on MouseKeyCode values matching them.
                if (UnityEngine.Input.GetKeyDown((KeyCode)k)) return k;
            }
            return MouseKeyCode.None;
        }
        public static MouseKeyCode GetAnyMouseKey()
        {
            foreach (MouseKeyCode k in System.Enum.GetValues(typeof(MouseKeyCode)))
            {
                if (k == MouseKeyCode.None) continue;
                if (UnityEngine.Input.GetKey((KeyCode)k)) return k;
            }
            return MouseKeyCode.None;
        }
        public static MouseKeyCode GetAnyMouseKeyUp()
        {
            foreach (MouseKeyCode k in System.Enum.GetValues(typeof(MouseKeyCode)))
            {
                if (k == MouseKeyCode.None) continue;
                if (UnityEngine.Input.GetKeyUp((KeyCode)k)) return k;
            }
            return MouseKeyCode.None;
        }
        public static bool GetMouseKeyDown(MouseKeyCode mouseKeyCode)
        {
            return UnityEngine.Input.GetKeyDown((KeyCode)mouseKeyCode);
        }
        public static bool GetMouseKey(MouseKeyCode mouseKeyCode)
        {
            return UnityEngine.Input.GetKey((KeyCode)mouseKeyCode);
        }
        public static bool GetMouseKeyUp(MouseKeyCode mouseKeyCode)
        {
            return UnityEngine.Input.GetKeyUp((KeyCode)mouseKeyCode);
        }
        /// <summary>
        /// True on scroll, on any mouse movement or while a mouse button is held; a resting mouse
        /// with no button held counts as unused.
        /// </summary>
        public static bool AnyMouseUse => GetMouseScrollWheel() != 0 || GetMouseMove() != Vector2.zero || GetAnyMouseKey() != MouseKeyCode.None;
        #endregion
        #region XBOX
        /// <summary>
        /// This and the other button and axis queries below all delegate to XInput for player one;
        /// a second controller is never read.
        /// </summary>
        public static XboxButton GetAnyXboxButtonDown()
        {
            foreach (XboxButton xb in System.Enum.GetValues(typeof(XboxButton)))
            {
                if (xb == XboxButton.None) continue;
                if (XInput.GetButtonDown(PlayerIndex.One, xb)) return xb;
            }
            return XboxButton.None;
        }
        public static XboxButton GetAnyXboxButton()
        {
            foreach (XboxButton xb in System.Enum.GetValues(typeof(XboxButton)))
            {
                if (xb == XboxButton.None) continue;
                if (XInput.GetButton(PlayerIndex.One, xb)) return xb;
            }
            return XboxButton.None;
        }
        public static XboxButton GetAnyXboxButtonUp()
        {
            foreach (XboxButton xb in System.Enum.GetValues(typeof(XboxButton)))
            {
                if (xb == XboxButton.None) continue;
                if (XInput.GetButtonUp(PlayerIndex.One, xb)) return xb;
            }
            return XboxButton.None;
        }
        public static bool GetXboxButtonDown(XboxButton xb)
        {
            return XInput.GetButtonDown(PlayerIndex.One, xb);
        }
        public static bool GetXboxButton(XboxButton xb)
        {
            return XInput.GetButton(PlayerIndex.One, xb);
        }
        public static bool GetXboxButtonUp(XboxButton xb)
        {
            return XInput.GetButtonUp(PlayerIndex.One, xb);
        }
        public static float GetXboxAxis(XboxAxis axis)
        {
            return XInput.GetAxis(PlayerIndex.One, axis);
        }
        public static float GetXboxAxis(XboxAxisDetail axisDetail)
        {
            return XInput.GetAxis(PlayerIndex.One, axisDetail);
        }
        /// <summary>
        /// Forwards to XInput with cmpBase and cmpType swapped into that method's parameter order.
        /// </summary>
        public static bool GetXboxAxisAsButton(XboxAxis axis, CompareType cmpType, float cmpBase)
        {
            return XInput.GetAxisAsButton(PlayerIndex.One, axis, cmpBase, cmpType);
        }
        public static bool GetXboxAxisAsButtonDown(XboxAxis axis, CompareType cmpType, float cmpBase)
        {
            return XInput.GetAxisAsButtonDown(PlayerIndex.One, axis, cmpBase, cmpType);
        }
        public static bool AnyXboxControllerUse
        {
            get
            {
                // The controller counts as used when any button is held or any axis reads exactly
                // nonzero; the axis loop stops at the first such axis.
                bool anyButton = GetAnyXboxButton() != XboxButton.None;
                bool anyAxis = false;
                foreach (XboxAxis xboxAxis in System.Enum.GetValues(typeof(XboxAxis)))
                {
                    if (XInput.GetAxis(PlayerIndex.One, xboxAxis) != 0)
                    {
                        anyAxis = true;
                        break;
                    }
                }
                return anyButton || anyAxis;
            }
        }
        #endregion
        #region VIBRATION
        /// <summary>
        /// Sets both motors of player one's controller through XInputDotNetPure's GamePad.
        /// </summary>
        public static void SetVibration(float leftMotor, float rightMotor)
        {
            GamePad.SetVibration(PlayerIndex.One, leftMotor, rightMotor);
        }
        /// <summary>
        /// Each call sets both motors, so the other motor is set to 0; SetLeftVibration(0.5f)
        /// followed by SetRightVibration(0.5f) leaves only the right motor running.
        /// </summary>
        public static void SetLeftVibration(float motor)
        {
            GamePad.SetVibration(PlayerIndex.One, motor, 0);
        }
        public static void SetRightVibration(float motor)
        {
            GamePad.SetVibration(PlayerIndex.One, 0, motor);
        }
        #endregion
    }
}

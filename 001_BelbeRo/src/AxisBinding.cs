/*
 * Binds one input source, either a keyboard, mouse or Xbox button or a raw AxisType, and reads it
 * as a float. The SetAxisCode overloads keep one source active by clearing the others, and set
 * axisAndButtonType to the tag that GetAxisType maps back to an enum type. Value and EnumValue
 * then pick the source by a fixed order. ToAxisInfo copies the codes and the current Value into an
 * InputAxisInfo.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    [Serializable]
    public class AxisBinding
    {
        public AxisType axisType;
        public KeyboardKeyCode keyboardKey;
        public MouseKeyCode mouseKey;
        public XboxButton xboxKey;
        [SerializeField]
        private bool useButton = false;
        [SerializeField]
        private int axisAndButtonType = -1;
        public virtual float Value
        {
            get
            {
                // The first code not equal to None wins, in the order keyboard, mouse, Xbox, and a
                // button reads 1 while held and 0 otherwise. Only when all three are None does the
                // raw axis value come back. For example, with mouseKey and xboxKey both set, the
                // mouse state is returned.
                if (keyboardKey != KeyboardKeyCode.None) return GInput.GetKeyboardKey(keyboardKey) ? 1 : 0;
                if (mouseKey != MouseKeyCode.None) return GInput.GetMouseKey(mouseKey) ? 1 : 0;
                if (xboxKey != XboxButton.None) return GInput.GetXboxButton(xboxKey) ? 1 : 0;
                return GInput.GetAxisValue(axisType);
            }
        }
        public int EnumValue
        {
            get
            {
                // Uses the same order as Value, cast to int. Values from different enums can
                // coincide, so the number alone doesn't say which enum it came from.
                if (keyboardKey != KeyboardKeyCode.None) return (int)keyboardKey;
                if (mouseKey != MouseKeyCode.None) return (int)mouseKey;
                if (xboxKey != XboxButton.None) return (int)xboxKey;
                return (int)axisType;
            }
        }
        public AxisBinding()
        {
            axisType = AxisType.MouseX;
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = MouseKeyCode.None;
            xboxKey = XboxButton.None;
            useButton = false;
        }

        public InputAxisInfo ToAxisInfo()
        {
            // Value is sampled here, so the info holds the state at this call, not a live reading.
            InputAxisInfo ia = new InputAxisInfo()
            {
                useButtonAsAxis = useButton,
                type = axisType,
                keyboardKey = keyboardKey,
                mouseKey = mouseKey,
                xboxKey = xboxKey,
                value = Value
            };
            return ia;
        }
        public bool UseButton
        {
            get { return useButton; }
            set
            {
                // Turning it off clears all three button codes, so Value falls back to axisType;
                // turning it on clears nothing.
                useButton = value;
                if (!useButton)
                {
                    keyboardKey = KeyboardKeyCode.None;
                    mouseKey = MouseKeyCode.None;
                    xboxKey = XboxButton.None;
                }
            }
        }
        public int AxisAndButtonType
        {
            get { return axisAndButtonType; }
            set { axisAndButtonType = value; }
        }
        public Type GetAxisType()
        {
            // Any tag outside 0 to 2, including the default -1, maps to AxisType.
            switch (axisAndButtonType)
            {
                case 0:
                    return typeof(KeyboardKeyCode);
                case 1:
                    return typeof(MouseKeyCode);
                case 2:
                    return typeof(XboxButton);
                default:
                    return typeof(AxisType);
            }
            
        }
        public void SetAxisCode(object keyOrButton)
        {
            // Dispatches on the runtime type. An object of any other type changes nothing, and a
            // null argument throws at GetType.
            Type type = keyOrButton.GetType();
            if (type.Equals(typeof(KeyboardKeyCode)))
                SetAxisCode((KeyboardKeyCode)keyOrButton);
            else if (type.Equals(typeof(MouseKeyCode)))
                SetAxisCode((MouseKeyCode)keyOrButton);
            else if (type.Equals(typeof(XboxButton)))
                SetAxisCode((XboxButton)keyOrButton);
            else if (type.Equals(typeof(AxisType)))
                SetAxisCode((AxisType)keyOrButton);
        }
        /// <summary>
        /// Each button overload clears the other two codes, resets axisType to MouseX, sets
        /// useButton, and sets the tag that GetAxisType reads for that enum.
        /// </summary>
        public void SetAxisCode(KeyboardKeyCode keyboardKey)
        {
            this.mouseKey = MouseKeyCode.None;
            this.xboxKey = XboxButton.None;
            this.keyboardKey = keyboardKey;
            axisType = AxisType.MouseX;
            useButton = true;
            axisAndButtonType = 0;
        }
        public void SetAxisCode(MouseKeyCode mouseKey)
        {
            this.mouseKey = mouseKey;
            this.keyboardKey = KeyboardKeyCode.None;
            this.xboxKey = XboxButton.None;
            axisType = AxisType.MouseX;
            useButton = true;
            axisAndButtonType = 1;
        }
        public void SetAxisCode(XboxButton xboxButton)
        {
            this.xboxKey = xboxButton;
            this.keyboardKey = KeyboardKeyCode.None;
            this.mouseKey = MouseKeyCode.None;
            axisType = AxisType.MouseX;
            useButton = true;
            axisAndButtonType = 2;
        }
        /// <summary>
        /// The axis overload clears every button code, so Value reaches the raw axis, and it
        /// restores the tag -1.
        /// </summary>
        public void SetAxisCode(AxisType axisType)
        {
            this.axisType = axisType;
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = MouseKeyCode.None;
            xboxKey = XboxButton.None;
            useButton = false;
            axisAndButtonType = -1;
        }
    }
}

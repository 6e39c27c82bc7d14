/*
 * Extension methods that turn BelbeRo input enums into related values: an Xbox or mouse axis into
 * an AxisType, a return kind into a C# type spelling, and a device into the enum type that lists
 * its key codes. Values that no case covers get a fallback: MouseX with a logged warning, the
 * enum's own text, or null.
 */
namespace BelbeRo
{
    public static class Extensions
    {
        /// <summary>
        /// Maps each of the six Xbox axes to the AxisType with the matching Xbox prefix. For
        /// example, XboxAxis.RT gives AxisType.XboxRT.
        /// </summary>
        internal static AxisType ToAxisType(this XboxAxis xba)
        {
            switch (xba)
            {
                case XboxAxis.LX:
                    return AxisType.XboxLX;
                case XboxAxis.LY:
                    return AxisType.XboxLY;
                case XboxAxis.RX:
                    return AxisType.XboxRX;
                case XboxAxis.RY:
                    return AxisType.XboxRY;
                case XboxAxis.LT:
                    return AxisType.XboxLT;
                case XboxAxis.RT:
                    return AxisType.XboxRT;
                // Any value with no case, such as an integer cast to XboxAxis, logs a warning and
                // falls back to MouseX. The returned value alone does not show whether the mapping
                // worked.
                default:
                    Log.PrintWarning($"{xba} doesn't have AxisType to map.");
                    return AxisType.MouseX;
            }
        }

        internal static AxisType ToAxisType(this MouseAxis ma)
        {
            switch (ma)
            {
                case MouseAxis.Horizontal:
                    return AxisType.MouseX;
                case MouseAxis.Vertical:
                    return AxisType.MouseY;
                case MouseAxis.Scroll:
                    return AxisType.MouseScroll;
                // This fallback gives the same MouseX that Horizontal gives, so only the logged
                // warning tells a real Horizontal apart from an unmapped value.
                default:
                    Log.PrintWarning($"{ma} doesn't have AxisType to map.");
                    return AxisType.MouseX;
            }
        }

        /// <summary>
        /// Returns how the value type is written in C#. AxisInfo maps to the array spelling
        /// "InputAxisInfo[]", not to the enum member's name.
        /// </summary>
        public static string ToTypeName(this InputReturnType type)
        {
            switch (type)
            {
                case InputReturnType.Bool:
                    return "bool";
                case InputReturnType.AxisInfo:
                    return "InputAxisInfo[]";
                case InputReturnType.Float:
                    return "float";
                case InputReturnType.Vector2:
                    return "Vector2";
                case InputReturnType.Object:
                    return "object";
                // Any value without a case returns the enum's ToString text, which is the member
                // name or the number if it has no name.
                default:
                    return type.ToString();
            }
        }

        /// <summary>
        /// Returns the enum type whose members are the key codes for the device. For example,
        /// XboxOneController gives XboxButton.
        /// </summary>
        internal static System.Type ToKeyCodeType(this InputDevice device)
        {
            switch (device)
            {
                case InputDevice.Keyboard:
                    return typeof(KeyboardKeyCode);
                case InputDevice.Mouse:
                    return typeof(MouseKeyCode);
                case InputDevice.XboxOneController:
                    return typeof(XboxButton);
                // Any other device gives null, so callers must check the result before they use
                // it.
                default:
                    return null;
            }
        }
    }
}

/*
 * A button action over the inherited binding lists that fires on press, release or hold depending
 * on buttonActionType. The single-key properties edit only the first entry of each list.
 */
using System;

namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add Button Binding/Button", nickname = "Button")]
    public class ButtonAction : InputButtonBase
    {
        public KeyboardKeyCode KeyboardKey
        {
            // An empty list reads as 0. The setter overwrites entry 0, or appends when the list is
            // empty, and leaves any further entries untouched.
            get { return KeyboardBindings.Count>0? KeyboardBindings[0] : 0; }
            set
            {
                if (KeyboardBindings.Count > 0)
                    KeyboardBindings[0] = value;
                else
                    KeyboardBindings.Add(value);
            }
        }
        public MouseKeyCode MouseKey
        {
            get { return MouseBindings.Count > 0 ? MouseBindings[0] : 0; }
            set
            {
                if (MouseBindings.Count > 0)
                    MouseBindings[0] = value;
                else
                    MouseBindings.Add(value);
            }
        }
        public XboxButton XboxKey
        {
            get { return XboxBindings.Count > 0 ? XboxBindings[0] : 0; }
            set
            {
                if (XboxBindings.Count > 0)
                    XboxBindings[0] = value;
                else
                    XboxBindings.Add(value);
            }
        }

        /// <summary>
        /// Down by default, so the action fires only on the frame a bound button goes down.
        /// </summary>
        public ButtonActionType buttonActionType = ButtonActionType.Down;

        public ButtonAction()
        {
        }
        [InputActionTrigger]
        public override bool IsTriggered()
        {
            switch (buttonActionType)
            {
                case ButtonActionType.Down:
                    return GetBindingDown();
                case ButtonActionType.Up:
                    return GetBindingUp();
                case ButtonActionType.Hold:
                    return GetBinding();
                // A value outside the three handled cases never triggers.
                default:
                    return false;
            }
        }
    }
}

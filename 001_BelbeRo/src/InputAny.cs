/*
 * Reports whether any included device is in use. Each include flag gates its GInput check and the
 * results are ORed, so with all three flags off it returns false.
 */
using System;
namespace BelbeRo
{
    [Serializable]
    [InputActionType(menuItemName = "Add AnyInput Binding", nickname = "Any")]
    public class InputAny : InputActionBase
    {
        public bool includeKeyboard = true;
        public bool includeMouse = true;
        public bool includeXboxController = true;
        public InputAny()
        {
        }
        [InputActionTrigger]
        public bool GetAnyInput()
        {
            bool keyboard = includeKeyboard?GInput.AnyKeyboardUse:false;
            bool mouse = includeMouse?GInput.AnyMouseUse:false;
            bool xbox = includeXboxController?GInput.AnyXboxControllerUse:false;
            return keyboard|mouse|xbox;
        }
    }
}

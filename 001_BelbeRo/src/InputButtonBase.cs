/*
 * Base for button actions with any number of keyboard, mouse and Xbox bindings. GetBinding,
 * GetBindingDown and GetBindingUp each OR the matching GInput query over every bound button, and
 * subclasses build IsTriggered from them. The public list properties hand out the lists held in
 * bindings, so edits through them change what the queries read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace BelbeRo
{
    [Serializable]
    public abstract class InputButtonBase : InputActionBase
    {
        [SerializeField]
        protected ButtonBindings bindings = new ButtonBindings();

        /// <summary>
        /// The setters replace the list inside bindings; a null list would make the loops below
        /// throw.
        /// </summary>
        public List<KeyboardKeyCode> KeyboardBindings { get { return bindings.keyboardBindings; } set { bindings.keyboardBindings = value; } }
        public List<MouseKeyCode> MouseBindings { get { return bindings.mouseBindings; } set { bindings.mouseBindings = value; } }
        public List<XboxButton> XboxBindings { get { return bindings.xboxBindings; } set { bindings.xboxBindings = value; } }
        [Serializable]
        public class ButtonBindings
        {
            public List<KeyboardKeyCode> keyboardBindings;
            public List<MouseKeyCode> mouseBindings;
            public List<XboxButton> xboxBindings;
            public ButtonBindings()
            {
                keyboardBindings = new List<KeyboardKeyCode>();
                mouseBindings = new List<MouseKeyCode>();
                xboxBindings = new List<XboxButton>();
            }
        }
        protected virtual bool GetBinding()
        {
            // Any bound button held gives true, and with all lists empty the result is false. Once
            // a flag is true, || skips further GInput calls for that device.
            bool key = false;
            bool mouse = false;
            bool xbutton = false;
            foreach (KeyboardKeyCode kcode in bindings.keyboardBindings)
                key = key || GInput.GetKeyboardKey(kcode);
            foreach (MouseKeyCode kcode in bindings.mouseBindings)
                mouse = mouse || GInput.GetMouseKey(kcode);
            foreach (XboxButton kcode in bindings.xboxBindings)
                xbutton = xbutton || GInput.GetXboxButton(kcode);
            return key | mouse | xbutton;
        }
        protected virtual bool GetBindingDown()
        {
            // True on the frame any bound button goes down, even while another bound button is
            // already held, so a second key pressed mid-hold counts as a new press.
            bool key = false;
            bool mouse = false;
            bool xbutton = false;
            foreach (KeyboardKeyCode kcode in bindings.keyboardBindings)
                key = key || GInput.GetKeyboardKeyDown(kcode);
            foreach (MouseKeyCode kcode in bindings.mouseBindings)
                mouse = mouse || GInput.GetMouseKeyDown(kcode);
            foreach (XboxButton kcode in bindings.xboxBindings)
                xbutton = xbutton || GInput.GetXboxButtonDown(kcode);
            return key | mouse | xbutton;
        }
        protected virtual bool GetBindingUp()
        {
            // Likewise true on the frame any bound button is released, even while another bound
            // button stays held.
            bool key = false;
            bool mouse = false;
            bool xbutton = false;
            foreach (KeyboardKeyCode kcode in bindings.keyboardBindings)
                key = key || GInput.GetKeyboardKeyUp(kcode);
            foreach (MouseKeyCode kcode in bindings.mouseBindings)
                mouse = mouse || GInput.GetMouseKeyUp(kcode);
            foreach (XboxButton kcode in bindings.xboxBindings)
                xbutton = xbutton || GInput.GetXboxButtonUp(kcode);
            return key | mouse | xbutton;
        }

        [InputActionTrigger]
		public abstract bool IsTriggered();
    }
}

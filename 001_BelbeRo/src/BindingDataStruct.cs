/*
 * Holds the data behind a binding: BindingButton stores one button that may come from the
 * keyboard, the mouse or an Xbox controller, and InputBindingElement stores an input action in a
 * tree as SerializedData. BindingButton's setters keep at most one key field set and record the
 * device, and its queries forward to GInput for whichever field is set, checking keyboard, then
 * mouse, then Xbox. InputBindingElement rebuilds its action lazily from the stored data and must
 * be told to Serialize after the action changes.
 */
using UnityEngine;
using System;

namespace BelbeRo
{
    [Serializable]
    public class BindingButton
    {
        [SerializeField]
        private KeyboardKeyCode keyboardKey;
        [SerializeField]
        private MouseKeyCode mouseKey;
        [SerializeField]
        private XboxButton xboxKey;

        /// <summary>
        /// The device from the last SetBindingButton call; it still names a device after the key
        /// itself has become None.
        /// </summary>
        [SerializeField]
        private InputDevice type;
        public string KeyName
        {
            get
            {
                if (keyboardKey != KeyboardKeyCode.None) return keyboardKey.ToString();
                else if (mouseKey != MouseKeyCode.None) return mouseKey.ToString();
                else if (xboxKey != XboxButton.None) return xboxKey.ToString();
                else return "None";
            }
        }
        public Type CurrentBindingType
        {
            get
            {
                // Prefers the type of the key that is set; with all keys None it falls back to the
                // recorded device, so after SetBindingButton(KeyboardKeyCode.None) this still
                // reports KeyboardKeyCode.
                if (keyboardKey != KeyboardKeyCode.None) return typeof(KeyboardKeyCode);
                else if (mouseKey != MouseKeyCode.None) return typeof(MouseKeyCode);
                else if (xboxKey != XboxButton.None) return typeof(XboxButton);
                else return type.ToKeyCodeType();
            }
        }
        public void SetBindingButton(object key)
        {
            // Dispatches on the boxed key's runtime type; a value of any other type changes
            // nothing, and a null key throws at GetType.
            Type type = key.GetType();
            if (type == typeof(KeyboardKeyCode)) SetBindingButton((KeyboardKeyCode)key);
            if (type == typeof(MouseKeyCode)) SetBindingButton((MouseKeyCode)key);
            if (type == typeof(XboxButton)) SetBindingButton((XboxButton)key);
        }
        public void SetBindingButton(KeyboardKeyCode key)
        {
            // Each setter clears the other two fields, so the keyboard, mouse, Xbox priority used
            // by the queries never sees a stale key.
            keyboardKey = key;
            mouseKey = MouseKeyCode.None;
            xboxKey = XboxButton.None;
            type = InputDevice.Keyboard;
        }
        public void SetBindingButton(MouseKeyCode key)
        {
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = key;
            xboxKey = XboxButton.None;
            type = InputDevice.Mouse;
        }
        public void SetBindingButton(XboxButton key)
        {
            keyboardKey = KeyboardKeyCode.None;
            mouseKey = MouseKeyCode.None;
            xboxKey = key;
            type = InputDevice.XboxOneController;
        }

        /// <summary>
        /// With nothing bound, every query returns false.
        /// </summary>
        public bool GetButtonDown()
        {
            if (keyboardKey != KeyboardKeyCode.None) return GInput.GetKeyboardKeyDown(keyboardKey);
            else if (mouseKey != MouseKeyCode.None) return GInput.GetMouseKeyDown(mouseKey);
            else if (xboxKey != XboxButton.None) return GInput.GetXboxButtonDown(xboxKey);
            else return false;
        }
        public bool GetButton()
        {
            if (keyboardKey != KeyboardKeyCode.None) return GInput.GetKeyboardKey(keyboardKey);
            else if (mouseKey != MouseKeyCode.None) return GInput.GetMouseKey(mouseKey);
            else if (xboxKey != XboxButton.None) return GInput.GetXboxButton(xboxKey);
            else return false;
        }
        public bool GetButtonUp()
        {
            if (keyboardKey != KeyboardKeyCode.None) return GInput.GetKeyboardKeyUp(keyboardKey);
            else if (mouseKey != MouseKeyCode.None) return GInput.GetMouseKeyUp(mouseKey);
            else if (xboxKey != XboxButton.None) return GInput.GetXboxButtonUp(xboxKey);
            else return false;
        }
    }
    [Serializable]
    public class InputBindingElement : TreeElement
    {
        #region SERIALIZATION AREA
        //Binding str
        [SerializeField]
        private string bindingType => binding.GetType().AssemblyQualifiedName;
        #endregion
        /// <summary>
        /// The getter rebuilds the action from bindingData when the non-serialized field is empty,
        /// as it is after Unity deserializes this element; the setter only replaces the field,
        /// leaving bindingData stale until Serialize is called.
        /// </summary>
        public InputActionBase Binding
        {
            get
            {
                if (binding == null)
                    Deserialize();
                return binding;
            }
            set { binding = value; }
        }
        [NonSerialized]
        private InputActionBase binding = null;
        [SerializeField]
        private SerializedData bindingData = null;
        /// <summary>
        /// The tree depth passed to the base is 0. A null binding skips serialization and leaves
        /// bindingData null, so a later Binding read logs an error and yields null.
        /// </summary>
        public InputBindingElement(int id, string name, InputActionBase binding) : base(id, name, 0)
        {
            if (binding == null) return;
            this.binding = binding;
            Serialize();
        }
        public void Deserialize()
        {
            if (bindingData == null)
            {
                Log.PrintError("BindingData is null");
                return;
            }
            // If the cached Type is missing, it is resolved from the stored assembly-qualified
            // name; Type.GetType returns null when that type cannot be loaded.
            if (bindingData.type == null)
                bindingData.type = Type.GetType(bindingData.assemblyQualifiedName);
            binding = (InputActionBase)SerializedData.Deserialize(bindingData);
        }
        public void Serialize()
        {
            bindingData = SerializedData.Serialize(binding);
        }
    }
}

/*
 * Draws a ButtonAction as a Type popup followed by the keyboard, mouse and Xbox binding lists, all
 * drawn by one shared ButtonBindingDrawer.
 */
using UnityEditor;

namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(ButtonAction))]
    internal class ButtonActionDrawer : InputActionDrawer
    {
        private readonly float singleHeight = 20;
        private ButtonBindingDrawer drawer = new ButtonBindingDrawer();

        public override void OnGUI(UnityEngine.Rect position, InputActionBase action)
        {
            var tar = action as ButtonAction;

            var rect = position.GetHeightRectFromOther(singleHeight);
            tar.buttonActionType = (ButtonActionType) EditorGUI.EnumPopup(rect,"Type",tar.buttonActionType);
            drawer.DrawBindingGUI<KeyboardKeyCode>(ref position,tar.KeyboardBindings,"Keyboard Binding");
            drawer.DrawBindingGUI<MouseKeyCode>(ref position,tar.MouseBindings,"Mouse Binding");
            drawer.DrawBindingGUI<XboxButton>(ref position,tar.XboxBindings,"Xbox Button Binding");
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            // The height is the base field-count height plus one 20-unit row per binding across
            // all three lists and one extra row, raised to at least base + 80. For example, two
            // keyboard bindings alone give base + 60, which is raised to base + 80.
            var height = base.GetPropertyHeight(action);
            var ba = action as ButtonAction;

            height += singleHeight * ba.KeyboardBindings.Count;
            height += singleHeight * ba.MouseBindings.Count;
            height += singleHeight * ba.XboxBindings.Count;

            height += singleHeight;

            return UnityEngine.Mathf.Clamp(height, 4 * singleHeight + base.GetPropertyHeight(action), height);
        }
    }
}

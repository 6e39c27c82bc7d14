/*
 * Draws a DurationButtonAction as a Duration field kept at zero or more, followed by the keyboard,
 * mouse and Xbox binding lists.
 */
using UnityEditor;
using UnityEngine; 
namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(DurationButtonAction))]
    internal class DurationButtonActionDrawer : InputActionDrawer
    {
        private ButtonBindingDrawer buttonBindingDrawer = new ButtonBindingDrawer();

        public override void OnGUI(Rect position, InputActionBase action)
        {
            var tar = action as DurationButtonAction;

            var rect = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
            tar.duration = EditorGUI.FloatField(rect,"Duration",tar.duration);
            // Negative input becomes 0, and the only upper limit is float.MaxValue.
            tar.duration = Mathf.Clamp(tar.duration,0,float.MaxValue);
            buttonBindingDrawer.DrawBindingGUI<KeyboardKeyCode>(ref position,tar.KeyboardBindings,"Keyboard Binding");
            buttonBindingDrawer.DrawBindingGUI<MouseKeyCode>(ref position,tar.MouseBindings,"Mouse Binding");
            buttonBindingDrawer.DrawBindingGUI<XboxButton>(ref position,tar.XboxBindings,"Xbox Button Binding");
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            // Fixed at four rows, whatever the number of bindings in the three lists.
            return 4 * EditorGUIUtility.singleLineHeight;
        }
    }

}

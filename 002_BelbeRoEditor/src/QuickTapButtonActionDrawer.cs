/*
 * Draws a QuickTapButtonAction as a Duration field bound to maxDuration, a Min Tap Count field,
 * and the three device binding lists.
 */
using UnityEditor;
using UnityEngine; 
namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(QuickTapButtonAction))]
    internal class QuickTapButtonActionDrawer : InputActionDrawer
    {
        private ButtonBindingDrawer drawer = new ButtonBindingDrawer();

        public override void OnGUI(Rect position, InputActionBase action)
        {
            var tar = action as QuickTapButtonAction;

            var rect = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
            tar.maxDuration = EditorGUI.FloatField(rect, "Duration", tar.maxDuration);
            // Both fields are clamped to zero or more after editing, so a negative entry is stored
            // as 0.
            tar.maxDuration = Mathf.Clamp(tar.maxDuration, 0, float.MaxValue);

            var rect2 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
            tar.minTapCount = EditorGUI.IntField(rect2, "Min Tap Count", tar.minTapCount);
            tar.minTapCount = Mathf.Clamp(tar.minTapCount, 0, int.MaxValue);

            drawer.DrawBindingGUI<KeyboardKeyCode>(ref position,tar.KeyboardBindings,"Keyboard Binding");
            drawer.DrawBindingGUI<MouseKeyCode>(ref position,tar.MouseBindings,"Mouse Binding");
            drawer.DrawBindingGUI<XboxButton>(ref position,tar.XboxBindings,"Xbox Button Binding");
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            // Fixed at five rows, whatever the number of bindings.
            return 5 * EditorGUIUtility.singleLineHeight;
        }
    }

}

/*
 * Draws an InputAny action as three device toggles of 20 units each, with an 80-unit read-only
 * help text below them.
 */
using UnityEditor;

namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(InputAny))]
    internal class InputAnyDrawer : InputActionDrawer
    {
        public override void OnGUI(UnityEngine.Rect position, InputActionBase action)
        {
            var tar =  action as InputAny;

            var rect1 = position.GetHeightRectFromOther(20);
            var rect2 = position.GetHeightRectFromOther(20);
            var rect3 = position.GetHeightRectFromOther(20);

            tar.includeKeyboard = EditorGUI.Toggle(rect1,"Keyboard",tar.includeKeyboard);
            tar.includeMouse = EditorGUI.Toggle(rect2,"Mouse", tar.includeMouse);
            tar.includeXboxController = EditorGUI.Toggle(rect3,"Xbox Controller",tar.includeXboxController);

            using(new EditorGUI.DisabledScope(true))
            {
                // The disabled scope makes the help text area read-only.
                var rect4 = position.GetHeightRectFromOther(80);
                EditorGUI.TextArea(rect4,"The InputAny action will respond to any input information entered by the player, and the upper list can select the blocking option.",GUIHelpers.helpBox.WithFontSize(18).WithAlignment(UnityEngine.TextAnchor.MiddleLeft));
            }
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            // 140 is the three 20-unit toggle rows plus the 80-unit help area, added on top of the
            // base field-count height.
            return base.GetPropertyHeight(action) + 140;
        }
    }
}

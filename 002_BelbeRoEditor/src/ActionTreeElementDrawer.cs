/*
 * Draws an InputActionElement property as two 20-unit rows: a greyed-out action name field and a
 * return type popup whose choice is written back to valueType.
 */
using UnityEditor; 
using UnityEngine;

namespace BelbeRo.Editor
{
    [CustomPropertyDrawer(typeof(InputActionElement))]
    internal class ActionTreeElementDrawer : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            drawRect = position;                

            var rect0 = position.GetHeightRectFromOther(20);
            var rect1 = position.GetHeightRectFromOther(20);

            var prop1 = property.FindPropertyRelative("name");
            var prop2 = property.FindPropertyRelative("valueType");

            using(new EditorGUI.DisabledScope(true))
            {

                prop1.stringValue = EditorGUI.TextField(rect0,EditorGUIUtility.TrTextContent("Action Name"),prop1.stringValue);
            }
            
            // The popup lists InputReturnType names by position, and the chosen position is stored
            // directly as enumValueIndex.
            prop2.enumValueIndex = EditorGUI.Popup(rect1,"Return Type",prop2.enumValueIndex,System.Enum.GetNames(typeof(InputReturnType)));
        }

        private Rect drawRect;        
    }
}

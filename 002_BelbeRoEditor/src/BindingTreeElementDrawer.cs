/*
 * Draws one InputBindingElement in the inspector. It shows a 20-pixel read-only name row, then
 * deserializes bindingData.data into an object using its stored assembly-qualified type name.
 * InputActionDrawerManager then draws that object, and the object is serialized back into the
 * string. The height is the base line plus whatever the drawer manager reports for that type and
 * data.
 */
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
  [CustomPropertyDrawer(typeof (InputBindingElement))]
  internal class BindingTreeElementDrawer : PropertyDrawer
  {
    private Rect drawRect;

    public override float GetPropertyHeight(
      SerializedProperty property,
      GUIContent label)
    {
      SerializedProperty propertyRelative1 = property.FindPropertyRelative("bindingData");
      string stringValue = propertyRelative1.FindPropertyRelative("assemblyQualifiedName").stringValue;
      System.Type type = System.Type.GetType(stringValue);
      object data = SerializedData.Deserialize(propertyRelative1.FindPropertyRelative("data").stringValue, stringValue);
      return base.GetPropertyHeight(property, label) + InputActionDrawerManager.GetPropertyHeight(type, data);
    }

    public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
    {
      this.drawRect = position;
      Rect position1 = position;
      // The first 20 pixels hold the name, and drawRect is moved down and shortened by the same
      // amount for the data editor.
      position1.height = 20f;
      this.drawRect.y += 20f;
      this.drawRect.height -= 20f;
      SerializedProperty propertyRelative1 = property.FindPropertyRelative("name");
      // Inside DisabledScope the field cannot be edited, so this assignment writes back the value
      // it already had.
      using (new EditorGUI.DisabledScope(true))
        propertyRelative1.stringValue = EditorGUI.TextField(position1, EditorGUIUtility.TrTextContent("Name"), propertyRelative1.stringValue);
      SerializedProperty propertyRelative2 = property.FindPropertyRelative("bindingData");
      SerializedProperty propertyRelative3 = propertyRelative2.FindPropertyRelative("data");
      using (EditorGUI.ChangeCheckScope changeCheckScope = new EditorGUI.ChangeCheckScope())
      {
        string stringValue = propertyRelative2.FindPropertyRelative("assemblyQualifiedName").stringValue;
        object data = SerializedData.Deserialize(propertyRelative3.stringValue, stringValue);
        InputActionDrawerManager.DrawInspectorGUI(data.GetType(), this.drawRect, data);
        // The string is rewritten on every pass, but ApplyModifiedProperties runs only when the
        // change check saw an edit.
        propertyRelative3.stringValue = SerializedData.Serialize(data).data;
        if (!changeCheckScope.changed)
          return;
        property.serializedObject.ApplyModifiedProperties();
      }
    }
  }
}

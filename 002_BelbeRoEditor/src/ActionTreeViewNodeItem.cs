/*
 * Depth-1 tree item for one binding, which keeps bindingData.assemblyQualifiedName as bindingType.
 * Its id and displayName assignments go through the base setters and write the values they read
 * back into the property.
 */
using UnityEditor;
using UnityEditor.IMGUI.Controls;
using UnityEngine;

namespace BelbeRo.Editor
{
  internal class ActionTreeViewNodeItem : ActionTreeViewItemBase
  {
    public string bindingType = string.Empty;

    public ActionTreeViewNodeItem(SerializedProperty property)
      : base(property)
    {
      this.id = property.FindPropertyRelative("id").intValue;
      this.displayName = property.FindPropertyRelative("name").stringValue;
      this.depth = 1;
      this.bindingType = property.FindPropertyRelative("bindingData").FindPropertyRelative("assemblyQualifiedName").stringValue;
    }
  }
}

/*
 * Depth-0 tree item for an action group, backed by its SerializedProperty. Its AddChild overload
 * accepts only node items and also sets each child's parent to this root.
 */
using UnityEditor;
using UnityEditor.IMGUI.Controls;
using UnityEngine;

namespace BelbeRo.Editor
{
  internal class ActionTreeViewRootItem : ActionTreeViewItemBase
  {
    public ActionTreeViewRootItem(SerializedProperty property)
      : base(property)
    {
      this.id = property.FindPropertyRelative("id").intValue;
      this.displayName = property.FindPropertyRelative("name").stringValue;
      this.depth = 0;
    }

    public void AddChild(ActionTreeViewNodeItem child)
    {
      base.AddChild((TreeViewItem) child);
      child.parent = (TreeViewItem) this;
    }
  }
}

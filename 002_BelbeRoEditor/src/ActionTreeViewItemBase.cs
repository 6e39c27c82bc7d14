/*
 * Base for action tree items whose id and displayName read and write the "id" and "name" fields of
 * a SerializedProperty, so editing an item changes the serialized data. Without a property, both
 * use TreeViewItem's own fields, and displayName reads "No name".
 */
using UnityEditor;
using UnityEditor.IMGUI.Controls;

namespace BelbeRo.Editor
{
  internal abstract class ActionTreeViewItemBase : TreeViewItem
  {
    public SerializedProperty Property { get; }

    public override int id
    {
      get => this.Property == null ? base.id : this.Property.FindPropertyRelative("id").intValue;
      set
      {
        if (this.Property != null)
          this.Property.FindPropertyRelative("id").intValue = value;
        else
          base.id = value;
      }
    }

    public override string displayName
    {
      get => this.Property == null ? "No name" : this.Property.FindPropertyRelative("name").stringValue;
      set
      {
        if (this.Property == null)
          base.displayName = value;
        else
          this.Property.FindPropertyRelative("name").stringValue = value;
      }
    }

    protected ActionTreeViewItemBase(SerializedProperty property) => this.Property = property;
  }
}

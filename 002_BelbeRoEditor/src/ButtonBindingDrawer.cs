/*
 * Draws a single-binding row for any enum type T, showing only element 0 of the list. The row has
 * a key dropdown, a Remove button and a LISTEN button. Picks from either popup become an
 * "AddBinding <type> <value>" command event sent to InputProfileEditorWindow. On a later pass, a
 * drawer whose T matches that type replaces element 0, or adds it when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
  internal class ButtonBindingDrawer
  {
    public void DrawBindingGUI<T>(
      ref Rect position,
      List<T> bindings,
      string label)
      where T : Enum
    {
      Rect heightRectFromOther = Util.GetHeightRectFromOther(ref position, EditorGUIUtility.singleLineHeight);
      // The left part gets the row width minus 30% of the full width, and the right part gets 30%,
      // starting where the left part ends. For example, a width of 400 gives a 280 left part and a
      // 120 right part at x+280.
      heightRectFromOther.width -= position.width * 0.3f;
      Rect position1 = heightRectFromOther;
      position1.width = position.width * 0.3f;
      position1.x += heightRectFromOther.width;
      int count = bindings.Count;
      // An empty list shows "None"; choosing a key then adds the first element.
      if (count == 0)
      {
        EditorGUI.LabelField(Util.GetWidthRectFromOther(ref heightRectFromOther, 152f), label);
        if (EditorGUI.DropdownButton(heightRectFromOther, EditorGUIUtility.TrTextContent("None"), FocusType.Passive, GUIHelpers.dropDownButton))
          this.DrawSelecteDropDown(typeof (T), heightRectFromOther, (Action<string>) (e => this.OnPopupSelectButtonClick(typeof (T), e)));
      }
      else
      {
        EditorGUI.LabelField(Util.GetWidthRectFromOther(ref heightRectFromOther, 152f), label);
        if (EditorGUI.DropdownButton(heightRectFromOther, EditorGUIUtility.TrTextContent(bindings[0].ToString()), FocusType.Passive, GUIHelpers.dropDownButton))
          this.DrawSelecteDropDown(typeof (T), heightRectFromOther, (Action<string>) (e => this.OnPopupSelectButtonClick(typeof (T), e)));
        // Remove takes half of the right part, and LISTEN is drawn in what is left.
        if (GUI.Button(Util.GetWidthRectFromOther(ref position1, position1.width / 2f), "Remove", EditorStyles.miniButtonLeft))
          bindings.RemoveAt(0);
      }
      if (GUI.Button(position1, "LISTEN", EditorStyles.miniButtonRight))
        this.DrawListenPopup<T>(position1);
      Event current = Event.current;
      if (!current.commandName.Contains("AddBinding"))
        return;
      string[] strArray = current.commandName.Split(' ');
      string type1 = strArray[1];
      // The event carries no index, so any drawer of the same T that sees it applies the value,
      // and drawers for other types ignore it.
      if (!typeof (T).Equals(AssemblyManager.GetType(type1)))
        return;
      if (bindings.Count == 0)
        bindings.Add((T) System.Enum.Parse(typeof (T), strArray[2]));
      else
        bindings[0] = (T) System.Enum.Parse(typeof (T), strArray[2]);
    }

    private void DrawListenPopup<T>(Rect position) where T : Enum
    {
      PopupWindow.Show(position, (PopupWindowContent) new ListenPopContent<T>()
      {
        OnKeyChanged = (Action<string>) (e => this.OnPopupSelectButtonClick(typeof (T), e))
      });
    }

    private void DrawSelecteDropDown(System.Type valueType, Rect position, Action<string> onButtonClicked)
    {
      PopupWindow.Show(position, (PopupWindowContent) new SelectKeyPopContent(valueType)
      {
        SetWindowSize = (Func<Vector2>) (() => new Vector2(position.width, EditorGUIUtility.singleLineHeight * 12f)),
        OnButtonClick = onButtonClicked
      });
    }

    private void OnPopupSelectButtonClick(System.Type enumType, string enumValue)
    {
      int num = (int) System.Enum.Parse(enumType, enumValue);
      EditorWindow editorWindow = EditorWindow.GetWindow<InputProfileEditorWindow>();
      object[] objArray = new object[3]
      {
        (object) enumType,
        (object) "AddBinding",
        (object) num
      };
      // For example, key value 3 of KeyboardKeyCode gives "AddBinding BelbeRo.KeyboardKeyCode 3".
      // GetWindow opens the window if none is open.
      editorWindow.SendEvent(EditorGUIUtility.CommandEvent(string.Format("{1} {0} {2}", objArray)));
      EditorWindow.FocusWindowIfItsOpen(typeof (InputProfileEditorWindow));
    }
  }
}

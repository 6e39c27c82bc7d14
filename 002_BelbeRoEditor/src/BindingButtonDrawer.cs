/*
 * Draws one combo button row with a key dropdown, a LISTEN button and a Keyboard/Mouse/Xbox popup.
 * Keys picked in a popup are not applied directly. Instead, OnPopupSelectButtonClick sends a
 * "ChangeBindingButton" command event to InputProfileEditorWindow, and a later DrawGUI pass parses
 * it and updates the matching button.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
  internal class BindingButtonDrawer
  {
    private int type = 0;

    public void DrawGUI(
      ref Rect position,
      List<ComboButtonAction.Combo> combos,
      int listIndex,
      int buttonIndex,
      string label)
    {
      BindingButton button = combos[listIndex].Buttons[buttonIndex];
      // The device index is recomputed from the stored button on every draw, so the popup follows
      // the data. An unknown binding type maps to 0 (Keyboard).
      this.type = this.Type2Int(button.CurrentBindingType);
      Rect heightRectFromOther = Util.GetHeightRectFromOther(ref position, EditorGUIUtility.singleLineHeight);
      if (!string.IsNullOrEmpty(label))
      {
        Rect widthRectFromOther = Util.GetWidthRectFromOther(ref heightRectFromOther, 152f);
        EditorGUI.LabelField(widthRectFromOther, label);
      }
      Rect position1 = Util.GetWidthRectFromOther(ref heightRectFromOther, heightRectFromOther.width * 0.7f);
      Rect rightWinthRectFromOther = Util.GetRightWinthRectFromOther(ref heightRectFromOther, heightRectFromOther.width / 3f);
      if (EditorGUI.DropdownButton(position1, EditorGUIUtility.TrTextContent(button.KeyName), FocusType.Passive, GUIHelpers.dropDownButton))
        this.DrawSelecteDropDown(button.CurrentBindingType, position1, (Action<string>) (e => this.OnPopupSelectButtonClick(button.CurrentBindingType, e, listIndex, buttonIndex)));
      if (GUI.Button(rightWinthRectFromOther, "LISTEN"))
      {
        switch (this.type)
        {
          case 0:
            this.DrawListenPopup<KeyboardKeyCode>(rightWinthRectFromOther, listIndex, buttonIndex);
            break;
          case 1:
            this.DrawListenPopup<MouseKeyCode>(rightWinthRectFromOther, listIndex, buttonIndex);
            break;
          case 2:
            this.DrawListenPopup<XboxButton>(rightWinthRectFromOther, listIndex, buttonIndex);
            break;
        }
      }
      int num = EditorGUI.Popup(heightRectFromOther, this.type, new string[3]
      {
        "Keyboard",
        "Mouse",
        "Xbox Button"
      });
      // Switching device resets the key to that enum's None, because the old value belongs to a
      // different enum.
      if (num != this.type)
      {
        switch (num)
        {
          case 0:
            button.SetBindingButton(KeyboardKeyCode.None);
            break;
          case 1:
            button.SetBindingButton(MouseKeyCode.None);
            break;
          case 2:
            button.SetBindingButton(XboxButton.None);
            break;
        }
        this.type = num;
      }
      Event current = Event.current;
      // Events that are not command events have an empty commandName, so they return here.
      if (!current.commandName.Contains("ChangeBindingButton"))
        return;
      string[] strArray = current.commandName.Split(' ');
      string type1 = strArray[1];
      // Every row sees the same event, but only the row whose list and button indices match
      // applies it. Enum.Parse accepts the numeric value sent in strArray[2].
      if (int.Parse(strArray[3]) == listIndex && int.Parse(strArray[4]) == buttonIndex)
        combos[listIndex].Buttons[buttonIndex].SetBindingButton((Enum) System.Enum.Parse(AssemblyManager.GetType(type1), strArray[2]));
      // The event is consumed so the window stops handling it, except for Layout events, which are
      // left alone.
      if (current.type == UnityEngine.EventType.Layout)
        return;
      current.Use();
    }

    private void DrawListenPopup<T>(Rect position, int listIndex, int buttonIndex) where T : Enum
    {
      PopupWindow.Show(position, (PopupWindowContent) new ListenPopContent<T>()
      {
        OnKeyChanged = (Action<string>) (e => this.OnPopupSelectButtonClick(typeof (T), e, listIndex, buttonIndex))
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

    private void OnPopupSelectButtonClick(
      System.Type enumType,
      string enumValue,
      int listIndex,
      int buttonIndex)
    {
      int num = (int) System.Enum.Parse(enumType, enumValue);
      EditorWindow editorWindow = EditorWindow.GetWindow<InputProfileEditorWindow>();
      object[] objArray = new object[5]
      {
        (object) enumType,
        (object) "ChangeBindingButton",
        (object) num,
        (object) listIndex,
        (object) buttonIndex
      };
      // Format order is command, type, value, list index, button index. For example, key value 5
      // on combo 0, button 1 gives "ChangeBindingButton BelbeRo.KeyboardKeyCode 5 0 1". This
      // assumes the type's name has no spaces.
      editorWindow.SendEvent(EditorGUIUtility.CommandEvent(string.Format("{1} {0} {2} {3} {4}", objArray)));
      EditorWindow.FocusWindowIfItsOpen(typeof (InputProfileEditorWindow));
    }

    /// <summary>
    /// Maps a binding type to its device popup index, with unknown types treated as 0.
    /// </summary>
    private int Type2Int(System.Type type)
    {
      if (type == typeof (KeyboardKeyCode))
        return 0;
      if (type == typeof (MouseKeyCode))
        return 1;
      return type == typeof (XboxButton) ? 2 : 0;
    }
  }
}

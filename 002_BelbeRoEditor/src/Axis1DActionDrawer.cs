/*
 * Draws an Axis1DAction through an AxisDimensionDrawer and applies popup choices in a later GUI
 * pass. The popup callbacks do not touch the action. Instead they send a command event describing
 * the change to InputProfileEditorWindow. When that event reaches OnGUI as Event.current, its name
 * is split on spaces and written to the dimension. The height is two rows for a raw axis and three
 * for a button axis.
 */
using UnityEditor;
using UnityEngine;
using System.Linq;
using System;

namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(Axis1DAction))]
    internal class Axis1DActionDrawer : InputActionDrawer
    {
        public override void OnGUI(Rect position, InputActionBase action)
        {
            var tar = action as Axis1DAction;
            var drawer = new AxisDimensionDrawer(tar.Dimension);

            drawer.OnPopupSelectAxisClick = OnPopupSelectAxisClick;
            drawer.OnPopupSelectButtonClick = OnPopupSelectButtonClick;

            drawer.DrawDimision(ref position);

            var e = Event.current;

            // The command has the form "AddButtonAxis1D <type> <int value> <isPositive>". For
            // example, enum value 5 on the positive side arrives as parts [1] = type name, [2] =
            // "5" and [3] = "True", and Enum.Parse accepts the numeric string.
            if(e.commandName.Contains("AddButtonAxis1D"))
            {
                var paras = e.commandName.Split(' ');

                var enumType = AssemblyManager.GetType(paras[1]);
                var enumValue = Enum.Parse(enumType,paras[2]);

                if(bool.Parse(paras[3]))
                    tar.Dimension.ButtonPositive.SetButtonAsAxis(enumValue);
                else    
                    tar.Dimension.ButtonNagetive.SetButtonAsAxis(enumValue);
            }    
            else if(e.commandName.Contains("AddActionAxis1D"))
            {
                var paras = e.commandName.Split(' ');

                var axisType = (int) Enum.Parse(typeof(AxisType),paras[1]);

                tar.Dimension.Axis = (AxisType) axisType;
            }
        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            var tar =(Axis1DAction) action;
            if(tar.Dimension.IsButtonAxis)
                return EditorGUIUtility.singleLineHeight * 3f;
            else
                return EditorGUIUtility.singleLineHeight * 2f;
        }

        private void OnPopupSelectButtonClick(Type enumType,string enumValue,bool isPositive)
        {
            // Converts the picked name to its integer value, which the receiving branch in OnGUI
            // parses back into the enum.
            var value = (int) Enum.Parse(enumType,enumValue);
            var window = EditorWindow.GetWindow<InputProfileEditorWindow>();
            window.SendEvent(EditorGUIUtility.CommandEvent($"{"AddButtonAxis1D"} {enumType} {value} {isPositive}"));
            EditorWindow.FocusWindowIfItsOpen(typeof(InputProfileEditorWindow));
        }

        private void OnPopupSelectAxisClick(string enumValue)
        {
            var value = (int) Enum.Parse(typeof(AxisType),enumValue);
            var window = EditorWindow.GetWindow<InputProfileEditorWindow>();
            window.SendEvent(EditorGUIUtility.CommandEvent($"{"AddActionAxis1D"} {value}"));
            EditorWindow.FocusWindowIfItsOpen(typeof(InputProfileEditorWindow));
        }

    }
}

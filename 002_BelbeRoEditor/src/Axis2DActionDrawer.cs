/*
 * Draws an Axis2DAction as a Horizontal section and a Vertical section, each a centred header row
 * followed by an AxisDimensionDrawer. Both drawers report through this class's callbacks. The
 * callbacks tag each command event with a direction, 1 for Horizontal and 2 for Vertical, so the
 * receiving branch in OnGUI knows which dimension to change. Choices reach the action only when
 * the window later handles the command event.
 */
using UnityEditor;
using UnityEngine;
using System.Linq;
using System;

namespace BelbeRo.Editor
{
    [CustomInputActionDrawerAttribute(typeof(Axis2DAction))]
    internal class Axis2DActionDrawer : InputActionDrawer
    {
        public override void OnGUI(Rect position, InputActionBase action)
        {
            var tar = action as Axis2DAction;

            var rectHor = position.GetHeightRectFromOther(20);
            EditorGUI.LabelField(rectHor, "Horizontal",GUIHelpers.centerMidBoldLabel);
            var drawer = new AxisDimensionDrawer(tar.Horizontal);
            // The lambdas bind the direction tag; without it the two sections would send identical
            // commands.
            drawer.OnPopupSelectAxisClick =(string name)=> OnPopupSelectAxisClick(name, 1);
            drawer.OnPopupSelectButtonClick = (Type tp,string name,bool isPositive)=> OnPopupSelectButtonClick(tp,name,isPositive, 1);

            drawer.DrawDimision(ref position);

            var rectVer = position.GetHeightRectFromOther(20);
            EditorGUI.LabelField(rectVer, "Vertical", GUIHelpers.centerMidBoldLabel);
            var drawer2 =new AxisDimensionDrawer(tar.Vertical);
            drawer2.OnPopupSelectAxisClick =(string name)=> OnPopupSelectAxisClick(name, 2);
            drawer2.OnPopupSelectButtonClick = (Type tp,string name,bool isPositive)=> OnPopupSelectButtonClick(tp,name,isPositive, 2);
            drawer2.DrawDimision(ref position);

            var e = Event.current;

            // The button command parts are [1] type name, [2] enum integer, [3] positive flag and
            // [4] direction. For example, "AddButtonAxis2D <type> 3 False 2" sets the negative
            // button of Vertical.
            if(e.commandName.Contains("AddButtonAxis2D"))
            {
                var paras = e.commandName.Split(' ');

                var enumType = AssemblyManager.GetType(paras[1]);

                // A type name that cannot be resolved is logged, and the binding is left
                // unchanged.
                if(enumType == null)
                {
                    Log.Print(paras[1]+" addType is null.");
                }
                else
                {
                    var enumValue = Enum.Parse(enumType,paras[2]);

                    // Any direction other than 1 selects Vertical.
                    var tar2 =  int.Parse(paras[4]) == 1 ? tar.Horizontal : tar.Vertical;

                    if(bool.Parse(paras[3]))
                        tar2.ButtonPositive.SetButtonAsAxis(enumValue);
                    else    
                        tar2.ButtonNagetive.SetButtonAsAxis(enumValue);
                }
            }
            else if(e.commandName.Contains("AddActionAxis2D"))
            {
                // The axis command parts are [1] AxisType integer and [2] direction.
                var paras = e.commandName.Split(' ');
                var axisType = (int) Enum.Parse(typeof(AxisType),paras[1]);

                var tar2 =  int.Parse(paras[2]) == 1 ? tar.Horizontal : tar.Vertical;
                tar2.Axis = (AxisType) axisType;
            }

        }

        public override float GetPropertyHeight(InputActionBase action)
        {
            var tar =action as Axis2DAction;
            // A raw axis dimension takes two rows and a button axis three. 40 covers the two 20-unit
            // header rows.
            float height1 = EditorGUIUtility.singleLineHeight * (tar.Horizontal.IsButtonAxis ? 3 : 2);
            float height2 = EditorGUIUtility.singleLineHeight * (tar.Vertical.IsButtonAxis ? 3 : 2);

            return height1 + height2 + 40;
        }

        /// <summary>
        /// Converts the AxisType name to its integer before queuing the command, then focuses the
        /// profile window if it is open.
        /// </summary>
        private void OnPopupSelectAxisClick(string enumValue,int dir)
        {
            var value = (int) Enum.Parse(typeof(AxisType),enumValue);
            var window = EditorWindow.GetWindow<InputProfileEditorWindow>();
            window.SendEvent(EditorGUIUtility.CommandEvent($"{"AddActionAxis2D"} {value} {dir}"));
            EditorWindow.FocusWindowIfItsOpen(typeof(InputProfileEditorWindow));
        }

        private void OnPopupSelectButtonClick(Type enumType,string enumValue,bool isPositive,int dir)
        {
            var value = (int) Enum.Parse(enumType,enumValue);
            var window = EditorWindow.GetWindow<InputProfileEditorWindow>();
            window.SendEvent(EditorGUIUtility.CommandEvent($"{"AddButtonAxis2D"} {enumType} {value} {isPositive} {dir}"));
            EditorWindow.FocusWindowIfItsOpen(typeof(InputProfileEditorWindow));
        }
    }
}

/*
 * Draws one AxisDimension either as a raw axis or as a pair of button bindings, and lets the user
 * pick values from popups. The owner supplies two callbacks, and every pick, whether from the list
 * popup or the LISTEN popup, is reported through them rather than written here. Only the
 * raw/button switch and a device change are written to the dimension directly. Rows are taken from
 * the ref position in order, two for a raw axis and three for a button axis, so callers keep
 * drawing below them.
 */
using UnityEditor;

using System;
using UnityEngine;

namespace BelbeRo.Editor
{
    public class AxisDimensionDrawer
    {

        /// <summary>
        /// Receives the chosen AxisType name and must be set before the user picks a raw axis.
        /// </summary>
        public Action<string> OnPopupSelectAxisClick
        {
            get;
            set;
        }
        /// <summary>
        /// Receives the key enum type, the chosen member name, and whether the pick is for the
        /// positive button.
        /// </summary>
        public Action<Type,string,bool> OnPopupSelectButtonClick
        {
            get;
            set;
        }

        public AxisDimension Dimension
        {
            get => dimension;
            set => dimension = value;
        }

        private AxisDimension dimension = null;

        public AxisDimensionDrawer(AxisDimension dimension)
        {
            this.dimension = dimension;
        }

        public void DrawDimision(ref Rect position)
        {
            var at = AxisDimensionType.RawAxis;

            var rect0 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);

            // IsButtonAxis is cast to the enum as 1 or 0, and the popup result is written back
            // below, so changing the Type popup flips the dimension on the same pass.
            at =  (AxisDimensionType) (dimension.IsButtonAxis ? 1 : 0);

            at =  (AxisDimensionType) EditorGUI.EnumPopup(rect0,"Type",at);

            switch (at)
            {
                case AxisDimensionType.RawAxis :

                    dimension.IsButtonAxis = false;
                    var rect1 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);
          
                    var rect2 = rect1.GetWidthRectFromOther(152);
                    EditorGUI.LabelField(rect2,"Axis Type");

                    if(EditorGUI.DropdownButton(rect1, EditorGUIUtility.TrTextContent($"{dimension.Axis}"),FocusType.Passive,GUIHelpers.dropDownButton))
                    {
                        // Opens a list of every AxisType name, and the pick comes back through
                        // OnPopupSelectAxisClick.
                        DrawSelecteDropDown(dimension.Axis.GetType(),rect1,OnPopupSelectAxisClick);
                    }
                    break;
                case AxisDimensionType.Button :

                    dimension.IsButtonAxis = true;

                    DrawButtonAxis(ref position,dimension.ButtonPositive,"Positive",true);
                    DrawButtonAxis(ref position,dimension.ButtonNagetive,"Nagative",false);
                    break;
            }
        }

        private void DrawSelecteDropDown(System.Type valueType,Rect position,Action<string> onButtonClicked)
        {
            // The width follows the dropdown button, and SelectKeyPopContent recomputes the height
            // from its entry count.
            SelectKeyPopContent popupContent = new SelectKeyPopContent(valueType)
            {
                SetWindowSize = ()=> new Vector2(position.width,EditorGUIUtility.singleLineHeight * 12f),
                OnButtonClick = onButtonClicked,
            };

            PopupWindow.Show(position,popupContent);
        }

        private void DrawButtonAxis(ref Rect position,ButtonAxis ba,string label,bool isPositive)
        {
            var selectName = "None";
            int index = -1;

            var rect2 = position.GetHeightRectFromOther(EditorGUIUtility.singleLineHeight);

            var rect3 = rect2.GetWidthRectFromOther(152);
            EditorGUI.LabelField(rect3,label);

            // The row is split into a 152-wide label, 30% of the row for the device popup, and
            // (position.width - 152) * 0.7 * 0.6 for the key dropdown. For example, when both
            // widths are 400, the popup gets 120 and the dropdown about 104.2.
            var rect4 = rect2.GetWidthRectFromOther(rect2.width * 0.3f);  
            var rect5 = rect2.GetWidthRectFromOther((position.width  - 152) * 0.7f * 0.6f);            

            index = GetTypeValueByType(ba.ButtonType);

            var lastIndex = index;

            index = EditorGUI.Popup(rect4,index,new string[]{"Keyboard","Mouse","Xbox Controller"});

            // Switching device resets the binding to that device's None member, so the previous
            // device's key is not carried over.
            if(lastIndex != index)
            {
                SetByTypeValue(ba,index);
                lastIndex = index;
            }

            // For index -1 this falls back to AxisType: the name shows "None", the dropdown lists
            // axis names, and LISTEN opens no popup.
            var type = GetTypeByTypeValue(index);
            selectName = GetNameByType(ba,type);

            if(EditorGUI.DropdownButton(rect5, EditorGUIUtility.TrTextContent(selectName),FocusType.Passive,GUIHelpers.dropDownButton))
            {
                DrawSelecteDropDown(type, rect5, (string name)=> OnPopupSelectButtonClick(type,name,isPositive));
            }

            if(GUI.Button(rect2,"LISTEN"))
            {
               DrawListenButtonByType(rect2,type,isPositive);
            }
        }


        /// <summary>
        /// Maps a button enum type to its device popup index 0, 1 or 2; any other type gives -1,
        /// which leaves the popup with no selection.
        /// </summary>
        private int GetTypeValueByType(Type type)
        {
            if(type ==  typeof(KeyboardKeyCode))
            {
                return 0;
            }
            else if(type ==  typeof(MouseKeyCode))
            {
                return 1;
            }
            else if(type ==  typeof(XboxButton))
            {
                return 2;
            }

            return -1;
        }

        private Type GetTypeByTypeValue(int value)
        {
            switch(value)
            {
                case 0 : return typeof(KeyboardKeyCode);
                case 1 : return typeof(MouseKeyCode);
                case 2 : return typeof(XboxButton);
            }

            return typeof(AxisType);
        }

        private void SetByTypeValue(ButtonAxis ba,int value)
        {
            switch(value)
            {
                case 0 : ba.SetButtonAsAxis(KeyboardKeyCode.None);
                return;
                case 1 : ba.SetButtonAsAxis(MouseKeyCode.None);
                return;
                case 2 : ba.SetButtonAsAxis(XboxButton.None);
                return;
            }
        }

        private string GetNameByType(ButtonAxis ba,Type type)
        {
            if(type ==  typeof(KeyboardKeyCode))
            {
                return ba.KeyboardKey.ToString();
            }
            else if(type ==  typeof(MouseKeyCode))
            {
                return ba.MouseKey.ToString();
            }
            else if(type ==  typeof(XboxButton))
            {
                return ba.XboxKey.ToString();
            }

            return "None";            
        }

        /// <summary>
        /// Opens a listen popup typed to the device, and types other than the three devices open
        /// none.
        /// </summary>
        private void DrawListenButtonByType(Rect position,Type type,bool isPositive)
        {
            if(type ==  typeof(KeyboardKeyCode))
            {
                DrawListenPopup<KeyboardKeyCode>(position,isPositive);
            }
            
            if(type ==  typeof(MouseKeyCode))
            {
                DrawListenPopup<MouseKeyCode>(position,isPositive);
            }
            
            if(type ==  typeof(XboxButton))
            {
                DrawListenPopup<XboxButton>(position,isPositive);
            }
        }
        private void DrawListenPopup<T>(Rect position,bool isPositive) where T:Enum
        {
            // A captured key name is reported through the same callback as a pick from the list.
            var popContent = new ListenPopContent<T>(){OnKeyChanged = (string e)=> OnPopupSelectButtonClick(typeof(T),e,isPositive)};
            PopupWindow.Show(position,popContent);
        }
    }
}

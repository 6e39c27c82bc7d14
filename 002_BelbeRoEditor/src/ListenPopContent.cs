/*
 * A popup that waits for one input of device type T and reports its name when Apply is pressed.
 * Keyboard keys come from KeyUp events, and mouse buttons from MouseUp events outside the Apply
 * button. Xbox buttons are polled through GInput on every GUI pass. The last captured value is
 * kept in name and shown in the middle box. Apply invokes OnKeyChanged only if something was
 * captured, then closes the popup.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEditor;

namespace BelbeRo.Editor
{
    internal class ListenPopContent<T> : PopupWindowContent where T : Enum
    {
        private Action<string> onKeyChanged;
        public Action<string> OnKeyChanged
        {
            get => onKeyChanged;
            set => onKeyChanged = value;
        }
        private List<string> names = new List<string>();
        private string name = "None";
        private T tar;

        public ListenPopContent()
        {
            names = new List<string>(Enum.GetNames(typeof(T)));
            
            if(typeof(T) == typeof(MouseKeyCode))
            {
                names.Remove("MouseScrollUp");
                names.Remove("MouseScrollDown");
            }
        }

        public override void OnGUI(Rect rect)
        {
            rect.x += 4;
            rect.width -= 8;

            // Takes the segment after the first dot of T's full name, and the label drops "Code",
            // so a type named MouseKeyCode shows "Press MouseKey".
            var typeName = typeof(T).ToString().Split('.')[1];
            
            var rectLabel = rect.GetHeightRectFromOther(23);
            var rectContent = rect.GetHeightRectFromOther(100);
            var rectSep = rect.GetHeightRectFromOther(1);
            var rectApply = rect.GetHeightRectFromOther(23);

            EditorGUI.LabelField(rectLabel,$"Press {typeName.Replace("Code",string.Empty)}",GUIHelpers.centerMidBoldLabel);

            var e = Event.current;

            if(e.shift) // we do not support the shift key
            {   
                Log.PrintWarning("Currently does not support listening the LeftShift/RightShift key.");
            }

            if(e.type == EventType.KeyUp)
            {
                if(typeof(T) == typeof(KeyboardKeyCode))
                {
                    // The key code's integer is parsed into T; a number with no matching member
                    // still parses and then shows as the number.
                    tar = (T) Enum.Parse(typeof(T),$"{(int) e.keyCode}");
                    name = $"{tar}";

                    editorWindow.Repaint();
                }
            }
            else if(e.type == EventType.MouseUp)
            {
                // Clicks on Apply are ignored, so pressing it does not replace the captured mouse
                // button.
                if(!rectApply.Contains(e.mousePosition))
                {
                    if(typeof(T) == typeof(MouseKeyCode))
                    {
                        tar = (T) Enum.Parse(typeof(T),$"{ButtonIndexToMouseKeyCode(e.button)}");
                        name = $"{(MouseKeyCode) ButtonIndexToMouseKeyCode(e.button)}";
                        
                        editorWindow.Repaint();
                    }
                }
            }
            
            if(typeof(T) == typeof(XboxButton))
            {
                // Repainting on every pass keeps the popup redrawing, so the poll runs again.
                var key = GInput.GetAnyXboxButtonUp();
                if(key != XboxButton.None)
                {
                    tar = (T) Enum.Parse(typeof(T),$"{key}");
                    name = $"{tar}";
                }

                editorWindow.Repaint();
            }
            
            using(new EditorGUI.DisabledScope(true))
            {
                EditorGUI.LabelField(rectContent,name,GUIHelpers.centerMidTextArea);
            }

            if(GUI.Button(rectApply,"Apply"))
            {
                if(!name.Equals("None"))
                {
                    onKeyChanged?.Invoke(name);
                }

                editorWindow.Close();
            }
        }

        private int ButtonIndexToMouseKeyCode(int idx)
        {
            // Offsets the mouse button index by 323 to form the value parsed into MouseKeyCode;
            // for example, button 1 gives 324.
            return idx + 323;
        }
        
        public override Vector2 GetWindowSize()
        {
            return Vector2.one * 150;
        }        
    }
}

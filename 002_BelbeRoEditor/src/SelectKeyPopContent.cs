/*
 * A popup that lists every member name of an enum type as a button in a scroll view. Clicking a
 * button passes its name to OnButtonClick and closes the popup. The width comes from SetWindowSize
 * when the popup opens, or is 200 when that is unset.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEditor;

namespace BelbeRo.Editor
{
    internal class SelectKeyPopContent : PopupWindowContent
    {
        private Action<string> onButtonClick;
        private Func<Vector2> setWindowSize;
        
        public Action<string> OnButtonClick
        {
            get => onButtonClick;
            set => onButtonClick = value;
        }
        public Func<Vector2> SetWindowSize
        {
            get => setWindowSize;
            set => setWindowSize = value;
        }
        
        private List<string> values = null;

        private Vector2 scrollPosition = Vector2.zero;

        private Vector2 windowSize = Vector2.one * 200;

        public SelectKeyPopContent(Type keyType)
        {
            values = new List<string>(Enum.GetNames(keyType));
        }

        public override void OnGUI(Rect rect)
        {
            
            using(var scrollView = new EditorGUILayout.ScrollViewScope(scrollPosition))
            {
                string selected = string.Empty;
                scrollPosition = scrollView.scrollPosition;

                
                foreach(var name in values)
                {
                    if(GUILayout.Button(name))
                    {
                        onButtonClick?.Invoke(name);
                        editorWindow.Close();
                    }
                }
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();

            // Read once on open, and the height part is then replaced by GetWindowSize.
            windowSize = setWindowSize?.Invoke() ?? Vector2.one * 200;
        }
        
        public override Vector2 GetWindowSize()
        {
            // The height is one line per entry, capped at twelve lines. For example, 5 names give
            // 5 lines, and 30 names give 12 lines with scrolling.
            windowSize.y = Mathf.Min(EditorGUIUtility.singleLineHeight * 12f,values.Count * EditorGUIUtility.singleLineHeight);
            return windowSize;
        }
    }
}

/*
 * Builds the editor views' shared styles once, each as a copy of an EditorStyles style with its
 * alignment or word wrap changed. WithFontSize and WithAlignment are extension methods that return
 * a fresh copy on every call, so a view can vary a shared style without changing it for every
 * other view that uses it.
 */
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
    /// <summary>
    /// Styles shared by the editor's views.
    /// </summary>
    internal static class GUIHelpers
    {
        /// <summary>
        /// These fields are set once, when the class is first used; changing a property of one of
        /// them in place changes it for every view that draws with it.
        /// </summary>
        public static readonly GUIStyle columnHeaderLabel = new GUIStyle(EditorStyles.boldLabel) { alignment = TextAnchor.MiddleLeft };
        public static readonly GUIStyle boarder = new GUIStyle(EditorStyles.textArea);
        public static readonly GUIStyle selectedText = new GUIStyle(EditorStyles.boldLabel) { alignment = TextAnchor.MiddleLeft };
        public static readonly GUIStyle text = new GUIStyle(EditorStyles.label) { alignment = TextAnchor.MiddleLeft };
        public static readonly GUIStyle helpBox = new GUIStyle(EditorStyles.textArea) { wordWrap = true };
        public static readonly GUIStyle centerMidBoldLabel = new GUIStyle(EditorStyles.boldLabel) { alignment = TextAnchor.MiddleCenter };
        public static readonly GUIStyle dropDownButton = new GUIStyle(EditorStyles.miniButton) { alignment = TextAnchor.MiddleLeft };
        public static readonly GUIStyle centerMidTextArea = new GUIStyle(EditorStyles.textArea) { alignment = TextAnchor.MiddleCenter };

        /// <summary>
        /// Returns a copy of the style with another font size; the shared style is left as it is.
        /// </summary>
        public static GUIStyle WithFontSize(this GUIStyle style, int fontSize)
        {
            return new GUIStyle(style) { fontSize = fontSize };
        }

        public static GUIStyle WithAlignment(this GUIStyle style, TextAnchor alignment)
        {
            return new GUIStyle(style) { alignment = alignment };
        }
    }
}

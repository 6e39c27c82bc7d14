/*
 * Base for per-action drawers: subclasses draw an action into a rect, and the height defaults to
 * one line per public field.
 */
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
    public abstract class InputActionDrawer
    {
        public abstract void OnGUI(Rect position, InputActionBase action);

        public virtual float GetPropertyHeight(InputActionBase action)
        {
            var ty = action.GetType();
            return ty.GetFields().Length * EditorGUIUtility.singleLineHeight;
        }
    }
}

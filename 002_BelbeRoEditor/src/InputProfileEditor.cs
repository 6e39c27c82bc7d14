/*
 * Adds read-only totals and two buttons to the default inspector of an InputProfile. One button
 * opens the profile in InputProfileEditorWindow; the other runs InputProfileHelper.FixError and
 * then saves assets. serializedObject is updated before drawing and applied afterwards.
 */
using UnityEditor;
using UnityEngine;

namespace BelbeRo.Editor
{
    [CustomEditor(typeof(InputProfile))]
    internal class InputProfileEditor : UnityEditor.Editor
    {
        private InputProfile script = null;

        protected override bool ShouldHideOpenButton()
        {
            return true;
        }

        public override void OnInspectorGUI()
        {
            script = this.target as InputProfile;
            serializedObject.Update();
            base.OnInspectorGUI();
            using (var scoop = new EditorGUI.DisabledScope(true))
            {
                // The first label counts actions, and the second sums bindings over all actions:
                // two actions with 3 and 2 bindings show 2 and 5.
                EditorGUILayout.LabelField($"Action Group Count: {script.Actions.Count}");

                var actionCount = 0;
                foreach (var actionElement in script.Actions)
                    actionCount += actionElement.Bindings.Count;
                EditorGUILayout.LabelField($"Action Count: {actionCount}");
            }

            if (GUILayout.Button("Open in Profile Editor"))
            {
                InputProfileEditorWindow.CreateWindow(this.script);
            }

            if (GUILayout.Button("Fix Error"))
            {
                InputProfileHelper.FixError(this.script);
                AssetDatabase.SaveAssets();
            }
            serializedObject.ApplyModifiedProperties();
        }
    }
}

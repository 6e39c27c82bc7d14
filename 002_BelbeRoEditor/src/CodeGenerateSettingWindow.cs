/*
 * Collects a class name, a namespace and a .cs target path, then writes the code
 * InputCodeGenerator builds from a profile to that file. CreateWindow resets the options to
 * default, so callers set them on the returned window afterwards. Accept refuses to write until a
 * path is chosen, and both Accept and Cancel close the window.
 */
using UnityEditor;
using UnityEngine;
using System.IO;

namespace BelbeRo.Editor
{
    internal class CodeGenerateSettingWindow : EditorWindow
    {
        public InputCodeGenerator.Options options;
        /// <summary>
        /// Stays empty until a path is picked; until then Accept shows an error dialog instead of
        /// writing.
        /// </summary>
        public string savePath = string.Empty;

        InputProfile Profile { get; set; }

        public static CodeGenerateSettingWindow CreateWindow(InputProfile profile)
        {
            var window = EditorWindow.GetWindow<CodeGenerateSettingWindow>();
            window.options = default;
            window.Profile = profile;
            window.titleContent = EditorGUIUtility.TrTextContent("Generate Setting");

            return window;
        }

        public void OnGUI()
        {
            this.options.ClassName = EditorGUILayout.TextField("Class Name", this.options.ClassName);
            this.options.NamespaceName = EditorGUILayout.TextField("Namespace Name", this.options.NamespaceName);
            using (new EditorGUILayout.HorizontalScope())
            {
                EditorGUILayout.LabelField("Save path", GUILayout.Width(50));
                // The button shows the current path as its label and tooltip; clicking it opens a
                // save panel in the project's Assets folder that proposes the class name as the
                // file name.
                if (GUILayout.Button(EditorGUIUtility.TrTextContent(savePath, savePath)))
                {
                    // A cancelled panel returns an empty path; the path chosen before is kept.
                    var path = EditorUtility.SaveFilePanel("Path", Application.dataPath, options.ClassName, "cs");
                    if (!string.IsNullOrEmpty(path)) this.savePath = path;
                }
            }

            using (new EditorGUILayout.HorizontalScope())
            {
                if (GUILayout.Button("Accept"))
                {
                    if (string.IsNullOrEmpty(savePath))
                    {
                        EditorUtility.DisplayDialog("Error", "Please select savePath", "OK");
                    }
                    else
                    {
                        var generatedCode = InputCodeGenerator.GenerateCode(Profile, options);
                        // Overwrites any existing file; the refresh makes the editor import the
                        // new script.
                        File.WriteAllText(savePath, generatedCode);
                        AssetDatabase.Refresh();
                        Close();
                    }
                }

                if (GUILayout.Button("Cancel"))
                {
                    Close();
                }
            }
        }
    }
}

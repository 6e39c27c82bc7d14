/*
 * Writes the source text of a C# class that derives from Singleton of itself and holds an
 * InputProfile asset. The generated class initializes a BelbeRoManager with that asset in OnAwake
 * and exposes one read-only property per profile action. It also forwards a fixed set of binding
 * lookup and rebinding methods to the manager. Text is written through a CodeWriter whose
 * BeginBlock and EndBlock calls must pair up; the namespace block is opened only when a namespace
 * name is given and closed at the end under the same check. Class, namespace and property names
 * pass through Util.ReplaceInvaildFilePathName, so spaces and characters illegal in file names
 * become underscores.
 */
using UnityEngine;

using BelbeRo.Editor.Generators;

namespace BelbeRo.Editor
{
    internal static class InputCodeGenerator
    {

        /// <summary>
        /// Passed by value, so the cleaned names GenerateCode writes back into it stay local to
        /// that call.
        /// </summary>
        public struct Options
        {
            public string ClassName { get; set; }

            public string NamespaceName { get; set; }
        }



        public static string GenerateCode(InputProfile profile, InputCodeGenerator.Options options)
        {
            // A null profile logs an error and yields an empty string rather than partial code.
            if (profile == null)
            {
                Log.PrintError("profile is null.");
                return string.Empty;
            }

            CodeWriter cw = new CodeWriter();
            // Everything written below accumulates in this buffer, which is returned as the result
            // at the end.
            cw.buffer = new System.Text.StringBuilder();
            // For example, a class name "My Input" becomes "My_Input", and "2Player" becomes
            // "_2Player" because an identifier cannot start with a digit.
            options.ClassName = Util.ReplaceInvaildFilePathName(options.ClassName, "_");
            options.NamespaceName = Util.ReplaceInvaildFilePathName(options.NamespaceName, "_");



            cw.WriteLine(Constant.CODE_GENERATE_HEADER);
            cw.WriteLine("using BelbeRo;");
            cw.WriteLine("using UnityEngine;");
            cw.WriteLine();
            // A null or empty namespace name puts the class at file scope with no enclosing block.
            bool hasNamespace = !string.IsNullOrEmpty(options.NamespaceName);
            if (hasNamespace)
            {
                cw.WriteLine("namespace " + options.NamespaceName);
                cw.BeginBlock();
            }

            // The class passes its own name as Singleton's type argument.
            cw.WriteLine("public class " + options.ClassName + " : Singleton<" + options.ClassName + ">");
            cw.BeginBlock();


            // The asset field is public and is read by the OnAwake initialization and by every
            // action property.
            cw.WriteLine("public InputProfile asset;");
            cw.WriteLine();
            cw.WriteLine("private BelbeRoManager im = new BelbeRoManager();");
            cw.WriteLine();
            cw.WriteLine("protected override void OnAwake()");
            cw.BeginBlock();
            cw.WriteLine("im.Init(asset);");
            cw.EndBlock();
            cw.WriteLine();

            cw.WriteLine("#region Action Properties");
            // For an action named "Move Left", the property is named Move_Left, while the lookup
            // string keeps the raw "Move Left" so it still matches the name stored in the asset.
            // The getter calls im.Get plus the ValueType's name plus Input, so the manager needs
            // such a method for each value type that actions use.
            foreach (InputActionElement action in profile.Actions)
            {
                cw.WriteLine(string.Format("public {0} {1} {{ get => im.Get{2}Input(asset.FindActionsByName(\"{3}\")); }}", action.ValueType.ToTypeName(),
                    Util.ReplaceInvaildFilePathName(action.Name, "_"),
                    action.ValueType,
                    action.Name));
            }

            cw.WriteLine("#endregion");
            cw.WriteLine();
            cw.WriteLine("#region Methods");

            {
                // Each method written below passes its arguments unchanged to the matching im
                // method. The SetButtonKey, SetAxis1DButtonKey and SetAxis2DButtonKey overloads
                // differ only in the key kind: keyboard key, mouse key or Xbox button.
                cw.WriteLine("public InputActionBase GetBindingByName(string bindingName)");
                cw.BeginBlock();
                cw.WriteLine("return im.GetBinding(bindingName);");
                cw.EndBlock();

                cw.WriteLine("public InputActionBase[] GetAllBinding()");
                cw.BeginBlock();
                cw.WriteLine("return im.GetAllBindings();");
                cw.EndBlock();

                cw.WriteLine("public ButtonAction[] GetAllButtonBinding()");
                cw.BeginBlock();
                cw.WriteLine("return im.GetAllButtonBindings();");
                cw.EndBlock();

                cw.WriteLine("public void SetButtonKey(string bindingName, KeyboardKeyCode key)");
                cw.BeginBlock();
                cw.WriteLine("im.SetButtonKey(bindingName, key);");
                cw.EndBlock();

                cw.WriteLine("public void SetButtonKey(string bindingName, MouseKeyCode key)");
                cw.BeginBlock();
                cw.WriteLine("im.SetButtonKey(bindingName, key);");
                cw.EndBlock();

                cw.WriteLine("public void SetButtonKey(string bindingName, XboxButton key)");
                cw.BeginBlock();
                cw.WriteLine("im.SetButtonKey(bindingName, key);");
                cw.EndBlock();

                cw.WriteLine("public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, KeyboardKeyCode newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis1DButtonKey(axisButtonKeyName, direction, newKey);");
                cw.EndBlock();

                cw.WriteLine("public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, MouseKeyCode newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis1DButtonKey(axisButtonKeyName, direction, newKey);");
                cw.EndBlock();

                cw.WriteLine("public void SetAxis1DButtonKey(string axisButtonKeyName, AxisDirection direction, XboxButton newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis1DButtonKey(axisButtonKeyName, direction, newKey);");
                cw.EndBlock();

                cw.WriteLine("public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, KeyboardKeyCode newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis2DButtonKey(axisButtonKeyName, dDir, aDir, newKey);");
                cw.EndBlock();
                cw.WriteLine("public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, MouseKeyCode newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis2DButtonKey(axisButtonKeyName, dDir, aDir, newKey);");
                cw.EndBlock();
                cw.WriteLine("public void SetAxis2DButtonKey(string axisButtonKeyName, DimensionDirection dDir, AxisDirection aDir, XboxButton newKey)");
                cw.BeginBlock();
                cw.WriteLine("im.SetAxis2DButtonKey(axisButtonKeyName, dDir, aDir, newKey);");
                cw.EndBlock();
            }
            cw.WriteLine("#endregion");
            // Closes the class block, then the namespace block when one was opened, matching the
            // earlier BeginBlock calls.
            cw.EndBlock();
            if (hasNamespace) cw.EndBlock();

            // The returned text is the complete source; nothing in this method writes it to disk.
            return cw.buffer.ToString();
        }
    }
}

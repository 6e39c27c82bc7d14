/*
 * Before any test runs, a module initializer compiles two C# sources with Roslyn into assemblies
 * named Assembly-CSharp and Assembly-CSharp-Editor and loads them. This gives the program
 * user-defined binding types and a drawer for one of them. Compile adds each image it builds to
 * the shared reference list, so later sources can use types from earlier ones. The tests create a
 * profile from the Assets menu, compile and run the wrapper class InputCodeGenerator writes, check
 * name cleaning and null input, and add, draw, serialize and read a custom binding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using BelbeRo.Editor;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace BelbeRo.Tests
{
    public class UserCodeTests : RuntimeTestBase
    {
        /// <summary>
        /// Four shapes of type: a public one with menu name, nickname and trigger method, a public
        /// one with a bare attribute, an internal one, and a ButtonAction subclass without the
        /// attribute.
        /// </summary>
        private const string ScriptSource = @"
using System;
using BelbeRo;

namespace Game
{
    [Serializable]
    [InputActionType(menuItemName = ""Chord"", nickname = ""Two Keys"")]
    public class ChordAction : InputActionBase
    {
        public KeyboardKeyCode first = KeyboardKeyCode.A;
        public KeyboardKeyCode second = KeyboardKeyCode.B;

        [InputActionTrigger]
        public bool IsTriggered() => GInput.GetKeyboardKey(first) && GInput.GetKeyboardKey(second);
    }

    [Serializable]
    [InputActionType]
    public class PlainAction : InputActionBase
    {
    }

    [Serializable]
    [InputActionType(menuItemName = ""Hidden"")]
    internal class HiddenAction : InputActionBase
    {
    }

    public class LoudButton : ButtonAction
    {
    }
}";

        /// <summary>
        /// Draws ChordAction's two keys as popups labelled First Key and Second Key, 20 units
        /// apart.
        /// </summary>
        private const string EditorScriptSource = @"
using BelbeRo;
using BelbeRo.Editor;
using UnityEditor;
using UnityEngine;

namespace Game.Editor
{
    [CustomInputActionDrawer(typeof(ChordAction))]
    public class ChordDrawer : InputActionDrawer
    {
        public override void OnGUI(Rect position, InputActionBase action)
        {
            var chord = (ChordAction)action;
            position.height = 20;
            chord.first = (KeyboardKeyCode)EditorGUI.EnumPopup(position, ""First Key"", chord.first);
            position.y += 20;
            chord.second = (KeyboardKeyCode)EditorGUI.EnumPopup(position, ""Second Key"", chord.second);
        }
    }
}";

        /// <summary>
        /// Starts with the runtime, Unity, profile and editor assemblies; Compile appends each
        /// image it builds, so the list grows over the run and every compilation shares it.
        /// </summary>
        private static readonly List<MetadataReference> References = new[]
        {
            typeof(object).Assembly, Assembly.Load("System.Runtime"), typeof(GameObject).Assembly,
            typeof(InputProfile).Assembly, typeof(EditorWindow).Assembly, typeof(InputActionDrawer).Assembly,
        }.Select(a => (MetadataReference)MetadataReference.CreateFromFile(a.Location)).ToList();

        /// <summary>Loads the project's script assemblies before AssemblyManager takes its one snapshot.</summary>
        [ModuleInitializer]
        internal static void LoadUserAssemblies()
        {
            // Order matters: the editor script names ChordAction, so it compiles only once
            // Assembly-CSharp is in References.
            Compile("Assembly-CSharp", ScriptSource);
            Compile("Assembly-CSharp-Editor", EditorScriptSource);
        }

        private static Assembly Compile(string name, string source)
        {
            var compilation = CSharpCompilation.Create(name, new[] { CSharpSyntaxTree.ParseText(source) }, References,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var image = new MemoryStream())
            {
                EmitResult result = compilation.Emit(image);
                if (!result.Success)
                {
                    // A failed compile throws with all diagnostics joined by line breaks, and
                    // nothing is loaded.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, result.Diagnostics));
                }
                References.Add(MetadataReference.CreateFromImage(image.ToArray()));
                // Emit leaves the stream at its end, so it is rewound for LoadFromStream to read
                // the whole image.
                image.Position = 0;
                return AssemblyLoadContext.Default.LoadFromStream(image);
            }
        }

        private static InputProfile Profile(string actionName, InputReturnType type, params InputActionBase[] bindings)
        {
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            var action = new InputActionElement(1, actionName) { ValueType = type };
            foreach (InputActionBase binding in bindings)
            {
                // Binding ids start at 2, after the action's 1, and rise by one per binding.
                action.AddBinding(new InputBindingElement(action.Bindings.Count + 2, binding.name, binding));
            }
            profile.Actions.Add(action);
            return profile;
        }

        private static Type Generate(InputProfile profile, string className, string namespaceName)
        {
            string code = InputCodeGenerator.GenerateCode(profile, new InputCodeGenerator.Options { ClassName = className, NamespaceName = namespaceName });
            // A Guid keeps each generated assembly name distinct; the wrapper is the single type
            // whose base type's name starts with Singleton.
            return Compile("Generated" + Guid.NewGuid().ToString("N"), code).GetTypes().Single(t => t.BaseType.Name.StartsWith("Singleton"));
        }

        [Fact]
        public void CreateMenu_MakesProfileAssetNamedAfterIt()
        {
            User.Reset();
            // Files present before the menu runs are excluded, so the single new .asset is the one
            // it created.
            string[] before = Directory.GetFiles("Assets", "*.asset");

            Assert.True(EditorApplication.ExecuteMenuItem("Assets/Create/MLTools/BelbeRo/Input Profile"));

            string path = Directory.GetFiles("Assets", "*.asset").Except(before).Single();
            Assert.StartsWith("New Input Profile", Path.GetFileName(path));
            var saved = ScriptableObject.CreateInstance<InputProfile>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), saved);
            Assert.Equal("New Input Profile", saved.Name);
        }

        [Fact]
        public void GeneratedWrapper_ReadsActionAsPropertyAndRebinds()
        {
            // Hold makes the binding true on every frame Space is down.
            var jump = new ButtonAction { name = "Jump Key", KeyboardKey = KeyboardKeyCode.Space, buttonActionType = ButtonActionType.Hold };
            InputProfile profile = Profile("High Jump", InputReturnType.Bool, jump);
            Type type = Generate(profile, "Player Input", "Game");
            // Spaces in the class and action names become underscores: Player_Input and High_Jump.
            Assert.Equal("Game.Player_Input", type.FullName);

            var go = new GameObject();
            // The component is added while the object is inactive, so the asset field is set
            // before activation.
            go.SetActive(false);
            type.GetField("asset").SetValue(go.AddComponent(type), profile);
            go.SetActive(true);
            // Game code reads the wrapper as PlayerInput.Instance.Jump.
            object input = type.BaseType.GetProperty("Instance").GetValue(null);
            PropertyInfo highJump = type.GetProperty("High_Jump");
            Func<bool> jumping = () => (bool)highJump.GetValue(input);

            // Trace: no key gives false, the press frame true, held true, and released false.
            Assert.False(Step(jumping));
            Assert.True(Press(KeyboardKeyCode.Space, jumping));
            Assert.True(Step(jumping));
            Assert.False(Release(KeyboardKeyCode.Space, jumping));

            // Rebinds the binding named Jump Key to J, so Space alone no longer triggers it while
            // J does.
            type.GetMethod("SetButtonKey", new[] { typeof(string), typeof(KeyboardKeyCode) }).Invoke(input, new object[] { "Jump Key", KeyboardKeyCode.J });
            Assert.False(Press(KeyboardKeyCode.Space, jumping));
            Assert.True(Press(KeyboardKeyCode.J, jumping));
            UnityEngine.Object.Destroy(go);
        }

        [Fact]
        public void GeneratedCode_SanitizesLeadingDigitSkipsEmptyNamespaceAndRefusesNullProfile()
        {
            // A leading digit gets an underscore and spaces become underscores, so 2 Player
            // becomes _2_Player; the empty namespace leaves the class at the top level.
            Type type = Generate(Profile("Aim", InputReturnType.Bool), "2 Player", string.Empty);

            Assert.Equal("_2_Player", type.FullName);
            string code = null;
            // A null profile writes a message containing "profile is null" to the console and
            // returns an empty string rather than throwing.
            Assert.Contains("profile is null", Logged(() => code = InputCodeGenerator.GenerateCode(null, new InputCodeGenerator.Options { ClassName = "Input" })));
            Assert.Empty(code);
        }

        [Fact]
        public void CustomBinding_AddedFromMenu_DrawnByItsDrawerAndReadInPlay()
        {
            User.Reset();
            InputProfile profile = Profile("Fire", InputReturnType.Bool);
            InputProfileEditorWindow.CreateWindow(profile);

            User.RightClick("Fire");
            // The entry uses ChordAction's menu name, and the row shows its nickname after the
            // numbered default name.
            User.Choose("Add Custom Binding/Chord");
            User.Key(KeyboardKeyCode.Return);
            User.Click("New Binding2 [Two Keys]");
            // The drawer's popups show the field values: A by default, then Q once picked.
            Assert.Equal("A", User.Value("First Key"));
            User.Click("Second Key");
            User.Choose("Q");
            Assert.Equal("Q", User.Value("Second Key"));

            // Play mode reloads the profile from its serialized form.
            var played = ScriptableObject.CreateInstance<InputProfile>();
            // The binding type and its field values must survive this JSON round trip for the
            // reads below to pass.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(profile), played);
            var manager = new BelbeRoManager();
            manager.Init(played);
            Func<bool> firing = () => manager.GetBoolInput(played.FindActionsByName("Fire"));
            // The chord is A plus Q: A alone gives false, and Q pressed while A is still down
            // gives true.
            Assert.False(Press(KeyboardKeyCode.A, firing));
            Assert.True(Press(KeyboardKeyCode.Q, firing));
        }

        [Fact]
        public void CustomBindingMenu_OffersPublicActionsOnly_NamedByTypeWithoutNames()
        {
            User.Reset();
            InputProfileEditorWindow.CreateWindow(Profile("Aim", InputReturnType.Bool));

            User.RightClick("Aim");
            // The internal HiddenAction and the attribute-less LoudButton are left out of the
            // menu.
            Assert.DoesNotContain(GenericMenu.open.items, i => i.text.Contains("Hidden") || i.text.Contains("LoudButton"));
            // Without a menu name the entry uses the full type name, and so does the row's
            // bracket.
            User.Choose("Add Custom Binding/Game.PlainAction");
            User.Key(KeyboardKeyCode.Return);

            Assert.True(User.Shows("New Binding2 [Game.PlainAction]"));
        }
    }
}

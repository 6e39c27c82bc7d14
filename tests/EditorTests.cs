/*
 * Drives the inspector and Profile Editor windows through User, a scripted user that clicks,
 * types, chooses and presses keys, and checks both what the screen shows and what the profile
 * holds afterwards. Profile builds and saves an asset whose one action, Jump, carries the given
 * bindings named after their types, and Edit opens it with those bindings listed. Stored reads a
 * binding back through a JSON round trip, so a panel edit passes only if it reached the serialized
 * data. The last test calls the drawer registry directly, with no window open.
 */
using System;
using System.IO;
using System.Linq;
using BelbeRo.Editor;
using UnityEditor;
using UnityEngine;
using XInputInterface;
using Xunit;

namespace BelbeRo.Tests
{
    public class EditorTests
    {
        public EditorTests()
        {
            // xUnit builds a new instance for every Fact, so this reset runs before each test and
            // no state held by User carries over from one test to the next.
            User.Reset();
        }

        /// <summary>A profile asset with one action, "Jump", holding the given bindings, each named by its type.</summary>
        private static InputProfile Profile(string path, params InputActionBase[] bindings)
        {
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            var action = new InputActionElement(1, "Jump");
            for (int i = 0; i < bindings.Length; i++)
            {
                // The type name becomes the binding's label, so a ButtonAction shows up in the
                // list as "ButtonAction [Button]", which is the text the tests click.
                bindings[i].name = bindings[i].GetType().Name;
                // The action takes ID 1, so binding IDs start at 2: three bindings get 2, 3 and 4.
                action.AddBinding(new InputBindingElement(i + 2, bindings[i].name, bindings[i]));
            }
            profile.Actions.Add(action);
            // Creating the asset gives the profile a file on disk, which the Save and Fix Error
            // tests later read back with File.ReadAllText.
            AssetDatabase.CreateAsset(profile, path);
            return profile;
        }

        /// <summary>Opens the profile in the Profile Editor with the action's bindings in view.</summary>
        private static void Edit(InputProfile profile)
        {
            InputProfileEditorWindow.CreateWindow(profile);
            // Clicking the "[+] Jump" row expands the action so its binding rows can be clicked;
            // any test that selects a binding calls this first.
            User.Click("[+] Jump");
        }

        /// <summary>A binding as stored in the profile (its bindingData), read back as the runtime reads it.</summary>
        private static T Stored<T>(InputProfile profile, int index) where T : InputActionBase
        {
            // The copy is filled from JSON, so the binding it returns is rebuilt from serialized
            // fields and not from the live object the panel drew. Each call reads the current
            // state, so tests call it after every edit they check.
            var copy = ScriptableObject.CreateInstance<InputProfile>();
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(profile), copy);
            // Only the first action is read; index picks the binding in the order Profile added
            // them.
            return (T)copy.Actions[0].Bindings[index].Binding;
        }

        /// <summary>The selected binding's panel reaches below its Name row just as far as its drawer's height says.</summary>
        private static void AssertPanelHeight(InputActionBase binding)
        {
            var screen = User.Screen();
            // The panel is measured from the bottom of the Name row down to the lowest element
            // drawn before Save. If Name ends at y 100 and the last field ends at y 160, the
            // drawer must report a height of 60.
            Drawn name = screen.First(d => d.Text == "Name");
            float bottom = screen.SkipWhile(d => d != name).TakeWhile(d => d.Text != "Save").Max(d => d.Rect.yMax);
            Assert.Equal(bottom - name.Rect.yMax, InputActionDrawerManager.GetPropertyHeight(binding.GetType(), binding));
        }

        [Fact]
        public void InspectorEditsFieldsShowsCountsAndOpensProfileEditor()
        {
            // Jump has two bindings and Move one, so the inspector must show 2 action groups and 3
            // actions: the action count totals bindings across every action.
            InputProfile profile = Profile("Assets/EditorInspector.asset", new ButtonAction(), new InputAny());
            profile.Name = "Pad";
            profile.Actions.Add(new InputActionElement(5, "Move"));
            profile.Actions[1].AddBinding(new InputBindingElement(6, "Stick", new Axis2DAction()));
            InspectorWindow.Inspect(profile);

            Assert.True(User.Shows("Action Group Count: 2"));
            Assert.True(User.Shows("Action Count: 3"));
            // Typing "s" in the Name field appends to "Pad", and the edit must land on
            // profile.Name at once, with no save step.
            User.Click("Name");
            User.Type("s");
            Assert.Equal("Pads", profile.Name);

            User.Click("Open in Profile Editor");
            Assert.IsType<InputProfileEditorWindow>(User.Front);
            // The editor window takes its title from the profile name, including the edit just
            // made in the inspector.
            Assert.Equal("Pads", User.Front.titleContent.text);
            Assert.True(User.Shows("Move"));

            // Opening a second profile must replace the editor's content: Run appears and the
            // first profile's Move is gone.
            InputProfile other = Profile("Assets/EditorInspectorOther.asset", new ButtonAction());
            other.Actions[0].Name = "Run";
            InspectorWindow.Inspect(other);
            User.Click("Open in Profile Editor");
            Assert.True(User.Shows("Run"));
            Assert.False(User.Shows("Move"));
        }

        [Fact]
        public void FixErrorRemovesBindingsThatAreNoActionAndFixesStoredVersions()
        {
            // The test relies on the profile's JSON holding each binding's assembly-qualified type
            // name, so plain string replacement can swap a type or change its version.
            string button = typeof(ButtonAction).AssemblyQualifiedName, any = typeof(InputAny).AssemblyQualifiedName;
            InputProfile built = Profile("Assets/EditorFixBuilt.asset", new InputAny(), new ButtonAction());
            built.Actions.Add(new InputActionElement(5, "Move"));
            built.Actions[1].AddBinding(new InputBindingElement(6, "Old", new ButtonAction()));
            string version = "Version=" + typeof(InputAny).Assembly.GetName().Version;
            string json = JsonUtility.ToJson(built).Replace(button, typeof(AxisBinding).AssemblyQualifiedName).Replace(any, any.Replace(version, "Version=0.0.0.1"));
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            // Loading the edited JSON into a new profile makes the asset start out holding the
            // broken type names.
            JsonUtility.FromJsonOverwrite(json, profile);
            AssetDatabase.CreateAsset(profile, "Assets/EditorFix.asset");
            InspectorWindow.Inspect(profile);

            User.Click("Fix Error");

            // Move lost its only binding, so the whole action goes too; Jump keeps only its
            // InputAny binding.
            Assert.Equal("Jump", Assert.Single(profile.Actions).Name);
            Assert.IsType<InputAny>(Assert.Single(profile.Actions[0].Bindings).Binding);
            Assert.True(User.Shows("Action Count: 1"));
            // The asset file must be rewritten as well: no AxisBinding left, and InputAny named
            // with the current assembly version.
            string file = File.ReadAllText("Assets/EditorFix.asset");
            Assert.DoesNotContain(nameof(AxisBinding), file);
            Assert.Contains(any, file);
        }

        [Fact]
        public void ActionPanelShowsNameReadOnlyAndSetsReturnType()
        {
            InputProfile profile = Profile("Assets/EditorAction.asset");
            InputProfileEditorWindow.CreateWindow(profile);

            // Clicking the action itself, not its "[+]" row, opens the action panel, where the
            // name is shown but its field is disabled.
            User.Click("Jump");
            Assert.Equal("Jump", User.Value("Action Name"));
            Assert.False(User.Find("Action Name").Enabled);
            User.Click("Return Type");
            User.Choose("Vector2");

            // The popup choice must reach the action's ValueType, and the popup must then show the
            // new value.
            Assert.Equal(InputReturnType.Vector2, profile.Actions[0].ValueType);
            Assert.Equal("Vector2", User.Value("Return Type"));
        }

        [Fact]
        public void ButtonPanelsStorePickedKeysAndTypedNumbers()
        {
            InputProfile profile = Profile("Assets/EditorButtons.asset", new ButtonAction(), new DurationButtonAction(), new QuickTapButtonAction());
            Edit(profile);

            // "None" is the empty keyboard slot; clicking it opens the key picker, picking K
            // stores it, and Remove empties the list again.
            User.Click("ButtonAction [Button]");
            User.Click("None");
            User.Click("K");
            Assert.Equal(new[] { KeyboardKeyCode.K }, Stored<ButtonAction>(profile, 0).KeyboardBindings);
            User.Click("Remove");
            Assert.Empty(Stored<ButtonAction>(profile, 0).KeyboardBindings);

            User.Click("DurationButtonAction [Duration Button]");
            // Backspace clears what the field held before typing, so the stored duration becomes
            // exactly 2.5.
            User.Click("Duration");
            User.Key(KeyboardKeyCode.Backspace);
            User.Type("2.5");
            Assert.Equal(2.5f, Stored<DurationButtonAction>(profile, 1).duration);

            User.Click("QuickTapButtonAction [Quick Tap Button]");
            User.Click("Min Tap Count");
            User.Key(KeyboardKeyCode.Backspace);
            User.Type("3");
            // Editing minTapCount must leave the other field alone, so maxDuration stays at 1.
            QuickTapButtonAction quickTap = Stored<QuickTapButtonAction>(profile, 2);
            Assert.Equal(3, quickTap.minTapCount);
            Assert.Equal(1f, quickTap.maxDuration);
        }

        [Fact]
        public void ComboAxisAndAnyPanelsStoreTheirEdits()
        {
            InputProfile profile = Profile("Assets/EditorOthers.asset", new ComboButtonAction(), new Axis1DAction(), new Axis2DAction(), new InputAny());
            Edit(profile);

            User.Click("ComboButtonAction [Combo Button]");
            User.Click("Add Combo");
            User.Click("Add Key");
            User.Click("A");
            User.Click("S");
            // Keys picked A then S are stored as S, A: each newly added key goes in front of the
            // combo's button list.
            Assert.Equal(new[] { "S", "A" }, Stored<ComboButtonAction>(profile, 0).combos[0].Buttons.Select(b => b.KeyName));

            User.Click("Axis1DAction [1D Axis]");
            // The height is checked first while the axis is still raw; the 2D case below checks it
            // after switching to Button.
            AssertPanelHeight(Stored<Axis1DAction>(profile, 1));
            // Switching Type to Button turns the dimension into a button axis, and the first None
            // slot it then shows is the positive key, which becomes D.
            User.Click("Type");
            User.Choose("Button");
            User.Click("None");
            User.Click("D");
            AxisDimension dimension = Stored<Axis1DAction>(profile, 1).Dimension;
            Assert.True(dimension.IsButtonAxis);
            Assert.Equal(KeyboardKeyCode.D, dimension.ButtonPositive.KeyboardKey);

            User.Click("Axis2DAction [2D Axis]");
            // The 2D panel draws a Type popup and key slots for each dimension; the second ones
            // belong to Vertical, and the second None is its negative slot, so S lands in
            // ButtonNagetive while Horizontal stays raw.
            User.Click("Type", 2);
            User.Choose("Button");
            User.Click("None", 2);
            User.Click("S");
            Axis2DAction axis2D = Stored<Axis2DAction>(profile, 2);
            // Checked after the switch, so the drawer's height has to follow the new button
            // layout.
            AssertPanelHeight(axis2D);
            Assert.False(axis2D.Horizontal.IsButtonAxis);
            Assert.True(axis2D.Vertical.IsButtonAxis);
            Assert.Equal(KeyboardKeyCode.S, axis2D.Vertical.ButtonNagetive.KeyboardKey);

            User.Click("InputAny [Any]");
            // One click on Mouse clears includeMouse, and includeKeyboard must stay set.
            User.Click("Mouse");
            InputAny any = Stored<InputAny>(profile, 3);
            Assert.False(any.includeMouse);
            Assert.True(any.includeKeyboard);
        }

        [Fact]
        public void ListenPopupHearsKeyMouseButtonAndPadButton()
        {
            InputProfile profile = Profile("Assets/EditorListen.asset", new ButtonAction());
            Edit(profile);
            User.Click("ButtonAction [Button]");

            // Applying with nothing heard adds no key.
            User.Click("LISTEN");
            User.Click("Apply");
            Assert.Empty(Stored<ButtonAction>(profile, 0).KeyboardBindings);
            User.Click("LISTEN");
            User.Key(KeyboardKeyCode.B);
            Assert.True(User.Shows("B"));
            User.Click("Apply");

            // The second and third LISTEN buttons fill the mouse and Xbox lists, as the asserts at
            // the end show.
            User.Click("LISTEN", 2);
            // button: 1 is the right mouse button, stored as MouseKeyCode.Right.
            User.Click("Press MouseKey", 1, button: 1);
            User.Click("Apply");

            User.Click("LISTEN", 3);
            // The pad button goes down and then up over two frames, with the screen redrawn after
            // each, so the listen window sees both states; A must still be kept after the pad
            // disconnects and Apply is pressed.
            Pad.Connect(true);
            foreach (bool down in new[] { true, false })
            {
                Pad.Press(PadButtons.A, down);
                Time.NextFrame(0);
                User.Screen();
            }
            Pad.Connect(false);
            User.Click("Apply");

            ButtonAction stored = Stored<ButtonAction>(profile, 0);
            Assert.Equal(new[] { KeyboardKeyCode.B }, stored.KeyboardBindings);
            Assert.Equal(new[] { MouseKeyCode.Right }, stored.MouseBindings);
            Assert.Equal(new[] { XboxButton.A }, stored.XboxBindings);
        }

        [Fact]
        public void SaveWritesTheProfileToItsAssetFile()
        {
            InputProfile profile = Profile("Assets/EditorSave.asset");
            InputProfileEditorWindow.CreateWindow(profile);
            // The context menu adds an action and Return confirms it, yet the file still lacks it:
            // edits stay in memory until Save.
            User.RightClick();
            User.Choose("Add Action");
            User.Key(KeyboardKeyCode.Return);
            Assert.DoesNotContain("New Action", File.ReadAllText("Assets/EditorSave.asset"));

            User.Click("Save");

            // Save must write the profile's pretty-printed JSON, ToJson with true, exactly as the
            // file's whole content.
            Assert.Equal(JsonUtility.ToJson(profile, true), File.ReadAllText("Assets/EditorSave.asset"));
            Assert.Contains("New Action", File.ReadAllText("Assets/EditorSave.asset"));
        }

        [Fact]
        public void GenerateCodeNeedsAPathThenWritesOnePropertyPerAction()
        {
            InputProfile profile = Profile("Assets/EditorCode.asset");
            profile.Actions.Add(new InputActionElement(2, "Move Left") { ValueType = InputReturnType.Vector2 });
            InputProfileEditorWindow.CreateWindow(profile);
            // The file name follows the class name typed below, "PlayerInput" plus " 9", with its
            // space left in.
            string path = Path.Combine(Application.dataPath, "PlayerInput 9.cs");

            // Cancel on the first dialog must leave the editor in front without opening the
            // settings window.
            User.Click("General Code");
            User.Click("Cancel");
            Assert.IsType<InputProfileEditorWindow>(User.Front);

            User.Click("General Code");
            Assert.IsType<CodeGenerateSettingWindow>(User.Front);
            User.Click("Class Name");
            User.Type(" 9");
            User.Click("Accept");
            // Accept without a save path is refused with a notification, and the settings window
            // stays open.
            Assert.Equal("Error: Please select savePath", User.Front.notification);
            // The unlabeled button picks the save path, which must then show on screen.
            User.Click("");
            Assert.True(User.Shows(path));
            User.Click("Accept");

            Assert.IsType<InputProfileEditorWindow>(User.Front);
            string code = File.ReadAllText(path);
            // Spaces become underscores in identifiers, so "PlayerInput 9" gives PlayerInput_9 and
            // "Move Left" gives Move_Left, while the lookup string keeps the action's real name.
            Assert.Contains("public class PlayerInput_9 : Singleton<PlayerInput_9>", code);
            Assert.Contains("public bool Jump { get => im.GetBoolInput(asset.FindActionsByName(\"Jump\")); }", code);
            Assert.Contains("public Vector2 Move_Left { get => im.GetVector2Input(asset.FindActionsByName(\"Move Left\")); }", code);
            // Exactly one lookup per action: two actions give two occurrences.
            Assert.Equal(2, code.Split("asset.FindActionsByName").Length - 1);
        }

        /// <summary>
        /// A drawer that draws nothing, used only as a second candidate drawer for ButtonAction.
        /// </summary>
        private class OtherDrawer : InputActionDrawer
        {
            public override void OnGUI(Rect position, InputActionBase action)
            {
            }
        }

        [Fact]
        public void DrawerManagerRefusesASecondDrawerForATypeAndASecondTypeForADrawer()
        {
            string log = RuntimeTestBase.Logged(() =>
            {
                // Both mappings must be refused: ButtonAction already has a drawer, and
                // ButtonActionDrawer already serves a type.
                InputActionDrawerManager.MappingDrawer(typeof(ButtonAction), typeof(OtherDrawer));
                InputActionDrawerManager.MappingDrawer(typeof(AxisBinding), typeof(ButtonActionDrawer));
            });

            // The earlier mapping stays in place, and AxisBinding gets no entry at all.
            Assert.Equal(typeof(ButtonActionDrawer), InputActionDrawerManager.DrawerMapping[typeof(ButtonAction)]);
            Assert.False(InputActionDrawerManager.DrawerMapping.ContainsKey(typeof(AxisBinding)));
            Assert.Contains("BelbeRo.ButtonAction already has customDrawer.", log);
            Assert.Contains("BelbeRo.Editor.ButtonActionDrawer already has mapping.", log);
        }
    }
}

/*
 * Builds InputProfile assets, opens them in InputProfileEditorWindow and drives the window through
 * User with clicks, context menus, typing and drags. It then checks both the profile's action and
 * binding lists and the text rows the tree draws. A row shows an action by its name and a binding
 * by its name plus a bracketed kind such as [Button]; clicking "[+] Jump" expands Jump so its
 * bindings appear. Every test first closes windows and menus left from earlier, and each created
 * asset gets its own path.
 */
using System;
using System.Linq;
using BelbeRo.Editor;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace BelbeRo.Tests
{
    public class TreeTests
    {
        /// <summary>Actions Jump, Fire and Move, each with the bindings "Key", "Pad" and "Mouse" after its name.</summary>
        private static InputProfile NewProfile(string path)
        {
            // Ids count up across actions and bindings together: Jump 1 with bindings 2 to 4, Fire
            // 5 with 6 to 8, Move 9 with 10 to 12, so no two elements share an id.
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            int id = 0;
            foreach (string name in new[] { "Jump", "Fire", "Move" })
            {
                var action = new InputActionElement(++id, name);
                foreach (string binding in new[] { " Key", " Pad", " Mouse" })
                {
                    // Every binding is a plain ButtonAction, which is why its row shows [Button].
                    action.AddBinding(new InputBindingElement(++id, name + binding, new ButtonAction()));
                }
                profile.Actions.Add(action);
            }
            // Saves the profile as an asset at path; the window is later opened on this asset by
            // Open or by picking it.
            AssetDatabase.CreateAsset(profile, path);
            return profile;
        }

        private static InputProfile Open(string path)
        {
            User.Reset();
            InputProfile profile = NewProfile(path);
            InputProfileEditorWindow.CreateWindow(profile);
            return profile;
        }

        /// <summary>
        /// Only drawings of kind text count as rows, taken from a fresh repaint of the front
        /// window.
        /// </summary>
        private static string[] Rows() => User.Screen().Where(d => d.Kind == "text").Select(d => d.Text).ToArray();

        private static string[] Names(InputProfile profile) => profile.Actions.Select(a => a.Name).ToArray();

        private static string[] Bindings(InputProfile profile, int action) => profile.Actions[action].Bindings.Select(b => b.Name).ToArray();

        /// <summary>
        /// Looks up the single entry with that text in the open context menu; more than one match,
        /// or none, fails the test.
        /// </summary>
        private static bool Enabled(string entry) => GenericMenu.open.items.Single(i => i.text == entry).enabled;

        [Fact]
        public void MenuItemOpensEditorAndPickedProfileFillsTree()
        {
            User.Reset();
            InputProfile profile = NewProfile("Assets/TreeOpened.asset");
            // The menu item opens the window empty with an open button; once a profile is picked,
            // the button goes away and the actions fill the tree collapsed, one row each.
            Assert.True(EditorApplication.ExecuteMenuItem("LantaRix/BelbeRo/Input Profile Editor"));
            Assert.IsType<InputProfileEditorWindow>(User.Front);
            User.Click("OPEN INPUT PROFILE ASSET");
            EditorGUIUtility.PickObject(profile);
            Assert.False(User.Shows("OPEN INPUT PROFILE ASSET"));
            Assert.Equal(new[] { "Jump", "Fire", "Move" }, Rows());
        }

        [Fact]
        public void UserAddsActionAndEachBindingTypeThenSelectsAndRemoves()
        {
            User.Reset();
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            InputProfileEditorWindow.CreateWindow(profile);
            // A right-click on empty space offers Add Action; the typed text and Return name the
            // new action.
            User.RightClick();
            User.Choose("Add Action");
            User.Type("Jump");
            User.Key(KeyboardKeyCode.Return);
            string[] entries = { "Add Button Binding/Button", "Add Button Binding/Duration Button", "Add Button Binding/Quick Tab Button", "Add Button Binding/Combo Button", "Add Axis Binding/1D Axis", "Add Axis Binding/2D Axis", "Add AnyInput Binding" };
            foreach (string entry in entries)
            {
                User.RightClick("Jump");
                // Any other item before the first empty-text item must be a custom binding entry;
                // items after it are not checked.
                Assert.All(GenericMenu.open.items.TakeWhile(i => i.text != string.Empty).Select(i => i.text).Except(entries), t => Assert.StartsWith("Add Custom Binding/", t));
                User.Choose(entry);
            }
            // The types pair by index with entries, so each menu entry must add one binding of its
            // own type, in order.
            Type[] types = { typeof(ButtonAction), typeof(DurationButtonAction), typeof(QuickTapButtonAction), typeof(ComboButtonAction), typeof(Axis1DAction), typeof(Axis2DAction), typeof(InputAny) };
            Assert.Equal(types, profile.Actions.Single().Bindings.Select(b => b.Binding.GetType()));
            // New bindings are numbered in creation order after the action's 1, from 2 to 8, with
            // their kind in brackets; the menu's Quick Tab Button yields a Quick Tap Button row.
            Assert.Equal(new[] { "Jump", "New Binding2 [Button]", "New Binding3 [Duration Button]", "New Binding4 [Quick Tap Button]", "New Binding5 [Combo Button]", "New Binding6 [1D Axis]", "New Binding7 [2D Axis]", "New Binding8 [Any]" }, Rows());
            // Selecting a binding puts its name, without the bracket, in the Name field and shows
            // the Keyboard Binding section; selecting the action shows Action Name instead.
            User.Click("New Binding2 [Button]");
            Assert.Equal("New Binding2", User.Value("Name"));
            Assert.True(User.Shows("Keyboard Binding"));
            User.Click("Jump");
            Assert.Equal("Jump", User.Value("Action Name"));
            User.RightClick("New Binding3 [Duration Button]");
            // Removing one binding leaves six and drops its row.
            User.Choose("Remove");
            Assert.Equal(6, profile.Actions.Single().Bindings.Count);
            Assert.False(User.Shows("New Binding3 [Duration Button]"));
        }

        [Fact]
        public void RenameToExistingNameIsRefusedWithNotification()
        {
            InputProfile profile = Open("Assets/TreeRename.asset");
            // A double-click starts a rename; Jump is already another action's name, so Return is
            // refused with a notification.
            User.Click("Fire", clicks: 2);
            User.Type("Jump");
            User.Key(KeyboardKeyCode.Return);
            Assert.Equal("The name already exists", User.Front.notification);
            User.RightClick("Fire");
            User.Choose("Rename");
            // Move Pad belongs to a binding, so names must be unique across actions and bindings
            // alike.
            User.Type("Move Pad");
            User.Key(KeyboardKeyCode.Return);
            Assert.Equal("The name already exists", User.Front.notification);
            User.RightClick("Fire");
            User.Choose("Rename");
            User.Type("Shoot");
            // Escape drops the rename to Shoot with no notification, and the profile keeps its
            // three names.
            User.Key(KeyboardKeyCode.Escape);
            Assert.Null(User.Front.notification);
            Assert.Equal(new[] { "Jump", "Fire", "Move" }, Names(profile));
            Assert.Equal(new[] { "Jump", "Fire", "Move" }, Rows());
        }

        [Fact]
        public void MovesAreDisabledAtFirstAndLastPosition()
        {
            InputProfile profile = Open("Assets/TreeMoves.asset");
            // Jump is expanded so its bindings can be right-clicked.
            User.Click("[+] Jump");
            User.RightClick("Jump");
            // Move Up is disabled for the first item and Move Down for the last, both among
            // actions and among one action's bindings.
            Assert.False(Enabled("Move Up"));
            Assert.True(Enabled("Move Down"));
            User.RightClick("Move");
            Assert.False(Enabled("Move Down"));
            User.RightClick("Jump Key [Button]");
            Assert.False(Enabled("Move Up"));
            User.RightClick("Jump Mouse [Button]");
            Assert.False(Enabled("Move Down"));
            // Jump Mouse moves above Jump Pad, then Jump goes below Fire, so Jump is now at index
            // 1 and stays expanded.
            User.Choose("Move Up");
            User.RightClick("Jump");
            User.Choose("Move Down");
            Assert.Equal(new[] { "Fire", "Jump", "Move" }, Names(profile));
            Assert.Equal(new[] { "Jump Key", "Jump Mouse", "Jump Pad" }, Bindings(profile, 1));
            Assert.Equal(new[] { "Fire", "Jump", "Jump Key [Button]", "Jump Mouse [Button]", "Jump Pad [Button]", "Move" }, Rows());
            // A selected action stays selected after it moves.
            User.Click("Move");
            User.RightClick("Move");
            User.Choose("Move Up");
            Assert.Equal("Move", User.Value("Action Name"));
        }

        [Fact]
        public void DragMovesBindingToActionAndActionsBetweenAndBelowRows()
        {
            InputProfile profile = Open("Assets/TreeDrag.asset");
            User.Click("[+] Jump");
            // Dropping on the middle of an action row appends the binding to that action and
            // selects it; a Save button then appears.
            User.Drag("Jump Pad [Button]", "Fire");
            Assert.Equal(new[] { "Fire Key", "Fire Pad", "Fire Mouse", "Jump Pad" }, Bindings(profile, 1));
            Assert.Equal("Jump Pad", User.Value("Name"));
            Assert.True(User.Shows("Save"));
            // Heights 0.1 and 1.5 drop above and below the target row: Move goes before Jump, then
            // Jump goes after Fire.
            User.Drag("Move", "Jump", 0.1f);
            User.Drag("Jump", "Fire", 1.5f);
            Assert.Equal(new[] { "Move", "Fire", "Jump" }, Names(profile));
            // Jump stays expanded and now shows only its two remaining bindings.
            Assert.Equal(new[] { "Move", "Fire", "Jump", "Jump Key [Button]", "Jump Mouse [Button]" }, Rows());
        }

        [Fact]
        public void BindingDraggedToAnotherActionOfOpenedProfileCanBeRemoved()
        {
            InputProfile profile = Open("Assets/TreeDragRemove.asset");
            User.Click("[+] Jump");
            // The moved binding is removed from Fire, where it now lives, leaving Fire's three
            // original bindings.
            User.Drag("Jump Pad [Button]", "Fire");
            User.Click("[+] Fire");
            User.RightClick("Jump Pad [Button]");
            User.Choose("Remove");
            Assert.Equal(new[] { "Fire Key", "Fire Pad", "Fire Mouse" }, Bindings(profile, 1));
            Assert.DoesNotContain("Jump Pad [Button]", Rows());
        }

        [Fact]
        public void DragWithinActionReordersBindingsUpAndDown()
        {
            InputProfile profile = Open("Assets/TreeDragUp.asset");
            User.Click("[+] Jump");
            // A drop at 0.1 places the binding above the target and one at 0.9 below it: Mouse
            // before Pad, then Key after Mouse.
            User.Drag("Jump Mouse [Button]", "Jump Pad [Button]", 0.1f);
            Assert.Equal(new[] { "Jump Key", "Jump Mouse", "Jump Pad" }, Bindings(profile, 0));
            User.Drag("Jump Key [Button]", "Jump Mouse [Button]", 0.9f);
            Assert.Equal(new[] { "Jump Mouse", "Jump Key", "Jump Pad" }, Bindings(profile, 0));
            Assert.Equal(new[] { "Jump", "Jump Mouse [Button]", "Jump Key [Button]", "Jump Pad [Button]", "Fire", "Move" }, Rows());
        }

        [Fact]
        public void RefusedDropsChangeNothing()
        {
            InputProfile profile = Open("Assets/TreeRefused.asset");
            User.Click("[+] Jump");
            // Each drop is refused: an action onto an action's middle, a binding onto a binding's
            // middle, an action between bindings, a binding above an action row, and a binding
            // below the last action.
            User.Drag("Fire", "Move");
            User.Drag("Jump Pad [Button]", "Jump Key [Button]");
            User.Drag("Move", "Jump Pad [Button]", 0.1f);
            User.Drag("Jump Pad [Button]", "Fire", 0.1f);
            User.Drag("Jump Pad [Button]", "Move", 1.5f);
            // A project asset dropped onto a row: a drag that this tree did not start.
            string log = RuntimeTestBase.Logged(() =>
            {
                DragAndDrop.PrepareStartDrag();
                DragAndDrop.StartDrag("TreeRefused");
                User.Front.SendEvent(new Event { type = EventType.DragPerform, mousePosition = User.Find("Fire").Rect.center });
            });
            // The foreign drag must log no error, and neither it nor the refused drops may change
            // data or rows.
            Assert.DoesNotContain("Error", log);
            Assert.Equal(new[] { "Jump", "Fire", "Move" }, Names(profile));
            Assert.Equal(new[] { "Jump Key", "Jump Pad", "Jump Mouse" }, Bindings(profile, 0));
            Assert.Equal(new[] { "Jump", "Jump Key [Button]", "Jump Pad [Button]", "Jump Mouse [Button]", "Fire", "Move" }, Rows());
        }
    }
}

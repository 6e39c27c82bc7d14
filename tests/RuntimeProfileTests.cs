/*
 * Tests the profile and BelbeRoManager together on one layout built by NewProfile: five actions,
 * Jump, Throttle, Move, Any and Dash, with seven bindings of mixed types. Lookups go by exact
 * action and binding names. Typed reads pass the bindings an action name returns to GetBoolInput
 * and its siblings, and rebinding goes through the manager's Set calls by binding name. A JSON
 * round trip checks that names, return types and a rebound key survive, and the last test covers
 * listener counting on the event classes.
 */
using System.Collections.Generic;
using System.Linq;
using BelbeRo;
using UnityEngine;
using UnityEngine.Events;
using XInputInterface;
using Xunit;

namespace BelbeRo.Tests
{
    public class RuntimeProfileTests : RuntimeTestBase
    {
        /// <summary>
        /// A binding type with no trigger of its own, used to provoke the manager's type error.
        /// </summary>
        private class NoTrigger : InputActionBase
        {
        }

        private static void Add(InputProfile profile, string name, InputReturnType type, params (string Name, InputActionBase Action)[] bindings)
        {
            // Action IDs are ten apart by position, and binding IDs follow the action's: the
            // second action gets 10 and its bindings get 11 and 12.
            var action = new InputActionElement(profile.Actions.Count * 10, name) { ValueType = type };
            foreach (var binding in bindings)
            {
                // The binding object gets the same name as its element, matching the names that
                // GetBinding and the Set calls look up.
                binding.Action.name = binding.Name;
                action.AddBinding(new InputBindingElement(action.ID + action.Bindings.Count + 1, binding.Name, binding.Action));
            }
            profile.Actions.Add(action);
        }

        private static InputProfile NewProfile()
        {
            var profile = ScriptableObject.CreateInstance<InputProfile>();
            var throttle = new Axis1DAction();
            throttle.Dimension.SetDimensionKey(KeyboardKeyCode.W, KeyboardKeyCode.S);
            var look = new Axis1DAction();
            look.Dimension.SetDimensionKey(AxisType.MouseX);
            var move = new Axis2DAction();
            move.Horizontal.SetDimensionKey(KeyboardKeyCode.D, KeyboardKeyCode.A);
            move.Vertical.SetDimensionKey(AxisType.XboxLY);
            var dash = new ComboButtonAction();
            dash.AddCombo(new List<BindingButton>());
            foreach (KeyboardKeyCode key in new[] { KeyboardKeyCode.E, KeyboardKeyCode.R })
            {
                var button = new BindingButton();
                button.SetBindingButton(key);
                dash.AddKey(0, button);
            }
            Add(profile, "Jump", InputReturnType.Bool,
                ("Jump Key", new ButtonAction { KeyboardKey = KeyboardKeyCode.Space, buttonActionType = ButtonActionType.Hold }),
                ("Jump Pad", new ButtonAction { XboxKey = XboxButton.A, buttonActionType = ButtonActionType.Hold }));
            // Throttle reads both W and S keys and mouse X, so its value can come from either
            // binding.
            Add(profile, "Throttle", InputReturnType.Float, ("Throttle Keys", throttle), ("Look Mouse", look));
            Add(profile, "Move", InputReturnType.Vector2, ("Move Keys", move));
            Add(profile, "Any", InputReturnType.Object, ("Any Input", new InputAny()));
            // Dash is the combo E then R, with the default window.
            Add(profile, "Dash", InputReturnType.Bool, ("Dash Combo", dash));
            return profile;
        }

        private static BelbeRoManager Manager(InputProfile profile)
        {
            var manager = new BelbeRoManager();
            manager.Init(profile);
            return manager;
        }

        [Fact]
        public void Profile_FindsActionBindingsByName()
        {
            InputProfile profile = NewProfile();
            List<InputBindingElement> jump = profile.Actions[0].Bindings;
            // FindActionsByName returns an action's bindings in the order they were added.
            Assert.Equal(new[] { jump[0].Binding, jump[1].Binding }, profile.FindActionsByName("Jump"));
            Assert.Same(jump[1].Binding, profile.FindBinding("Jump", "Jump Pad"));
        }

        [Fact]
        public void Profile_MissingOrMiscasedName_FindsNothing()
        {
            InputProfile profile = NewProfile();
            // Name matching is case sensitive, so "jump" finds nothing.
            Assert.Empty(profile.FindActionsByName("jump"));
            // Move Keys exists but belongs to Move, so looking it up under Jump gives null.
            Assert.Null(profile.FindBinding("Jump", "Move Keys"));
            Assert.Null(profile.FindBinding("Fly", "Jump Key"));
        }

        [Fact]
        public void Manager_ReadsEachReturnTypeAndFindsBindings()
        {
            InputProfile profile = NewProfile();
            BelbeRoManager manager = Manager(profile);
            Key(KeyboardKeyCode.Space, true);
            Key(KeyboardKeyCode.D, true);
            Pad.Move(PadAxis.LY, 1);
            Input.MoveMouse(0.5f, 0);
            Frame();
            Assert.True(manager.GetBoolInput(profile.FindActionsByName("Jump")));
            // W and S are up, so Throttle Keys reads 0 and Look Mouse reads 0.5, which gives 0.5.
            Assert.Equal(0.5f, manager.GetFloatInput(profile.FindActionsByName("Throttle")));
            // D sets horizontal to 1 and the left stick Y at 1 sets vertical to 1.
            Assert.Equal(new Vector2(1, 1), manager.GetVector2Input(profile.FindActionsByName("Move")));
            Assert.Equal(true, manager.GetObjectInput(profile.FindActionsByName("Any")));
            Assert.Same(profile.FindBinding("Move", "Move Keys"), manager.GetBinding("Move Keys"));
            // Seven bindings in all (2 + 2 + 1 + 1 + 1), of which only the two ButtonActions count
            // as button bindings; the Dash combo does not.
            Assert.Equal(7, manager.GetAllBindings().Length);
            Assert.Equal(2, manager.GetAllButtonBindings().Length);
            Key(KeyboardKeyCode.Space, false);
            Frame();
            Assert.False(manager.GetBoolInput(profile.FindActionsByName("Jump")));
        }

        [Fact]
        public void Manager_ReadsAxisInfoOfAxisActions()
        {
            InputProfile profile = NewProfile();
            Key(KeyboardKeyCode.A, true);
            Frame();
            InputAxisInfo[] infos = Manager(profile).GetAxisInfoInput(profile.FindActionsByName("Move"));
            // A alone gives horizontal -1, and vertical, the untouched left stick, gives 0.
            Assert.Equal(new[] { -1f, 0f }, infos.Select(i => i.Value));
        }

        [Fact]
        public void Manager_UnknownNameOrNoTrigger_LogsErrorAndGivesNothing()
        {
            BelbeRoManager manager = Manager(NewProfile());
            string log = Logged(() => Assert.Null(manager.GetBinding("Fly")));
            Assert.Contains("Error: [BelbeRo]: Can't find Binding Fly", log);
            log = Logged(() => manager.SetButtonKey("Fly", KeyboardKeyCode.J));
            Assert.Contains("Error: [BelbeRo]: Can't find Binding Fly", log);
            // NoTrigger is a type the manager cannot read as a bool, so it logs a type error and
            // answers false.
            log = Logged(() => Assert.False(manager.GetBoolInput(new NoTrigger())));
            Assert.Contains("Error: [BelbeRo]: Type", log);
        }

        [Fact]
        public void Manager_RebindsButtonAnd1DAnd2DAxisKeys()
        {
            InputProfile profile = NewProfile();
            BelbeRoManager manager = Manager(profile);
            // Rebinding replaces the existing key, so Space stops triggering Jump Key, as the end
            // of the test shows.
            manager.SetButtonKey("Jump Key", KeyboardKeyCode.J);
            manager.SetAxis1DButtonKey("Throttle Keys", AxisDirection.Negative, XboxButton.B);
            manager.SetAxis2DButtonKey("Move Keys", DimensionDirection.Horizontal, AxisDirection.Positive, MouseKeyCode.Right);
            Key(KeyboardKeyCode.J, true);
            Pad.Press(PadButtons.B, true);
            Input.Press((KeyCode)MouseKeyCode.Right);
            Frame();
            Assert.True(manager.GetBoolInput(profile.FindActionsByName("Jump")));
            // Pad B is now Throttle's negative key, so Throttle reads -1.
            Assert.Equal(-1, manager.GetFloatInput(profile.FindActionsByName("Throttle")));
            // The right mouse button is now Move's positive horizontal key, and the stick is at
            // rest, which gives (1, 0).
            Assert.Equal(new Vector2(1, 0), manager.GetVector2Input(profile.FindActionsByName("Move")));
            Key(KeyboardKeyCode.J, false);
            Key(KeyboardKeyCode.Space, true);
            Frame();
            Assert.False(manager.GetBoolInput(profile.FindActionsByName("Jump")));
        }

        [Fact]
        public void Manager_RebindOfRawAxis_RefusedWithWarning()
        {
            InputProfile profile = NewProfile();
            BelbeRoManager manager = Manager(profile);
            string log = Logged(() =>
            {
                // Both targets read raw axes, so each call only logs a warning and changes
                // nothing.
                manager.SetAxis1DButtonKey("Look Mouse", AxisDirection.Positive, KeyboardKeyCode.L);
                manager.SetAxis2DButtonKey("Move Keys", DimensionDirection.Vertical, AxisDirection.Positive, KeyboardKeyCode.I);
            });
            Assert.Contains("Warning: [BelbeRo]: Look Mouse is not ButtonAxis", log);
            Assert.Contains("Warning: [BelbeRo]: Move Keys is not ButtonAxis", log);
            var look = (Axis1DAction)profile.FindBinding("Throttle", "Look Mouse");
            var move = (Axis2DAction)profile.FindBinding("Move", "Move Keys");
            Assert.False(look.Dimension.IsButtonAxis);
            Assert.Equal(KeyboardKeyCode.None, look.Dimension.ButtonPositive.KeyboardKey);
            Assert.Equal(KeyboardKeyCode.None, move.Vertical.ButtonPositive.KeyboardKey);
        }

        [Fact]
        public void Profile_SavedAndLoaded_KeepsActionsAndRebinding()
        {
            InputProfile profile = NewProfile();
            profile.Name = "Pilot";
            // The rebinding is made through the manager and must be written into the profile,
            // since only the profile is serialized.
            Manager(profile).SetButtonKey("Jump Key", KeyboardKeyCode.J);
            var loaded = ScriptableObject.CreateInstance<InputProfile>();
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(profile), loaded);
            Assert.Equal("Pilot", loaded.Name);
            Assert.Equal(new[] { "Jump", "Throttle", "Move", "Any", "Dash" }, loaded.Actions.Select(a => a.Name));
            Assert.Equal(InputReturnType.Vector2, loaded.Actions[2].ValueType);
            BelbeRoManager manager = Manager(loaded);
            Key(KeyboardKeyCode.J, true);
            Key(KeyboardKeyCode.A, true);
            Pad.Move(PadAxis.LY, -1);
            Frame();
            Assert.True(manager.GetBoolInput(loaded.FindActionsByName("Jump")));
            // A gives -1 across and the stick at -1 gives -1 up and down.
            Assert.Equal(new Vector2(-1, -1), manager.GetVector2Input(loaded.FindActionsByName("Move")));
            InputActionBase[] dash = loaded.FindActionsByName("Dash");
            Assert.False(Tap(KeyboardKeyCode.E, () => manager.GetBoolInput(dash)));
            // E then R completes the Dash combo after the round trip, so the combo keys survived
            // loading.
            Assert.True(Tap(KeyboardKeyCode.R, () => manager.GetBoolInput(dash)));
        }

        [Fact]
        public void ActionEvent_CountsRuntimeListeners()
        {
            int calls = 0;
            UnityAction one = () => calls += 1;
            UnityAction ten = () => calls += 10;
            var onJump = new InputActionEvent();
            onJump.AddListener(one);
            onJump.AddListener(ten);
            // MethodSum counts the listeners added at runtime: two here, which together add 1 + 10
            // = 11 when invoked.
            Assert.Equal(2, onJump.MethodSum);
            onJump.Invoke();
            Assert.Equal(11, calls);
            onJump.RemoveListener(one);
            Assert.Equal(1, onJump.GetNonPersistentEventCount());
            onJump.RemoveAllListeners();
            // With every listener removed, invoking again leaves calls at 11.
            onJump.Invoke();
            Assert.Equal(0, onJump.MethodSum);
            Assert.Equal(11, calls);
            UnityAction<int> set = v => calls = v;
            var onMove = new InputActionEvent<int>();
            onMove.AddNonPersistantListener(set);
            onMove.Invoke(5);
            // The one-argument event counts its listener the same way, and Invoke passes 5 through
            // to it.
            Assert.Equal((1, 5), (onMove.MethodSum, calls));
            onMove.RemoveNonPersistantListener(set);
            onMove.Invoke(7);
            // After removal, invoking with 7 leaves calls at 5.
            Assert.Equal((0, 5), (onMove.GetNonPersistentEventCount(), calls));
            UnityAction<int, int> add = (a, b) => calls = a + b;
            var onAim = new InputActionEvent<int, int>();
            onAim.AddNonPersistantListener(add);
            onAim.Invoke(2, 3);
            // The two-argument event passes both values: 2 + 3 sets calls to 5.
            Assert.Equal((1, 5), (onAim.MethodSum, calls));
        }
    }
}

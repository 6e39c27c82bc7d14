/*
 * Checks each binding type on its own, with no profile or manager. Tests set input through Key,
 * Pad and Input, step with Frame, and read IsTriggered, GetAxisValue, GetAxisInfo or GetAnyInput.
 * Press, Release, Tap and Step from RuntimeTestBase take the check to run as a delegate and return
 * what it reports, so each assert reads the action right at that input step. Combo builds combo
 * actions so one test can mix keyboard and pad keys in a single sequence.
 */
using System;
using System.Collections.Generic;
using BelbeRo;
using UnityEngine;
using XInputInterface;
using Xunit;

namespace BelbeRo.Tests
{
    public class RuntimeActionTests : RuntimeTestBase
    {
        /// <summary>
        /// Builds an action with one empty combo, then adds the given keys in order;
        /// SetBindingButton takes an object, so keyboard codes and Xbox buttons can be mixed.
        /// </summary>
        private static ComboButtonAction Combo(float maxDuration, params object[] keys)
        {
            var action = new ComboButtonAction();
            action.AddCombo(new List<BindingButton>());
            // The time window, in the same units as the Frame and Step arguments, that the whole
            // sequence must fit inside.
            action.combos[0].maxDuration = maxDuration;
            foreach (object key in keys)
            {
                var button = new BindingButton();
                button.SetBindingButton(key);
                action.AddKey(0, button);
            }
            return action;
        }

        [Fact]
        public void ButtonAction_DownUpHold_FromAnyBoundDevice()
        {
            var down = new ButtonAction { KeyboardKey = KeyboardKeyCode.Space, XboxKey = XboxButton.A };
            var up = new ButtonAction { KeyboardKey = KeyboardKeyCode.Space, XboxKey = XboxButton.A, buttonActionType = ButtonActionType.Up };
            var hold = new ButtonAction { KeyboardKey = KeyboardKeyCode.Space, MouseKey = MouseKeyCode.Mid, buttonActionType = ButtonActionType.Hold };
            // The three results are always read in the order down, up, hold.
            Func<bool[]> read = () => new[] { down.IsTriggered(), up.IsTriggered(), hold.IsTriggered() };
            Key(KeyboardKeyCode.Space, true);
            Frame();
            // Down fires only in the frame Space goes down, hold fires in every frame it stays
            // down, and up fires only in the release frame.
            Assert.Equal(new[] { true, false, true }, read());
            Frame();
            Assert.Equal(new[] { false, false, true }, read());
            Key(KeyboardKeyCode.Space, false);
            Frame();
            Assert.Equal(new[] { false, true, false }, read());
            // The second round uses other devices: down and up see pad A, and hold sees the middle
            // mouse button, since each action listens only to the devices it binds.
            Pad.Press(PadButtons.A, true);
            Input.Press((KeyCode)MouseKeyCode.Mid);
            Frame();
            Assert.Equal(new[] { true, false, true }, read());
            Pad.Press(PadButtons.A, false);
            Input.Release((KeyCode)MouseKeyCode.Mid);
            Frame();
            Assert.Equal(new[] { false, true, false }, read());
        }

        [Fact]
        public void DurationButton_FiresOnReleaseAfterLongHold()
        {
            var action = new DurationButtonAction { duration = 1, KeyboardBindings = { KeyboardKeyCode.F } };
            Assert.False(Press(KeyboardKeyCode.F, action.IsTriggered));
            // 0.6 and then 0.5 more adds up to 1.1, which passes the 1 second duration, so the
            // action fires on release and not while held.
            Assert.False(Step(action.IsTriggered, 0.6f));
            Assert.True(Release(KeyboardKeyCode.F, action.IsTriggered, 0.5f));
        }

        [Fact]
        public void DurationButton_ReleasedTooEarly_DoesNotFire()
        {
            var action = new DurationButtonAction { duration = 1, KeyboardBindings = { KeyboardKeyCode.F } };
            Assert.False(Press(KeyboardKeyCode.F, action.IsTriggered));
            // Released after 0.5, short of the duration, so it never fires.
            Assert.False(Release(KeyboardKeyCode.F, action.IsTriggered, 0.5f));
        }

        [Fact]
        public void QuickTap_FiresOnTapCountWithinWindow()
        {
            var action = new QuickTapButtonAction { maxDuration = 1, minTapCount = 3, KeyboardBindings = { KeyboardKeyCode.Q } };
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            // The third tap reaches minTapCount 3 inside maxDuration 1 and fires.
            Assert.True(Tap(KeyboardKeyCode.Q, action.IsTriggered));
        }

        [Fact]
        public void QuickTap_RunOutOfTime_StartsCountingAgain()
        {
            var action = new QuickTapButtonAction { maxDuration = 1, minTapCount = 3, KeyboardBindings = { KeyboardKeyCode.Q } };
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            // A step of 1 uses up the whole window after two taps, so the count starts over and it
            // takes three more taps to fire.
            Assert.False(Step(action.IsTriggered, 1));
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.Q, action.IsTriggered));
            Assert.True(Tap(KeyboardKeyCode.Q, action.IsTriggered));
        }

        [Fact]
        public void Combo_FiresOnSequenceAcrossDevices_AndOnRepeat()
        {
            ComboButtonAction action = Combo(1, KeyboardKeyCode.J, KeyboardKeyCode.K, XboxButton.X);
            Assert.False(Tap(KeyboardKeyCode.J, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.K, action.IsTriggered));
            Pad.Press(PadButtons.X, true);
            // The pad press is the third step of J, K, X, so the combo fires in that frame.
            Assert.True(Step(action.IsTriggered));
            ComboButtonAction twice = Combo(2, KeyboardKeyCode.J, KeyboardKeyCode.K);
            twice.combos[0].isRepeat = true;
            twice.combos[0].minRepeatCount = 2;
            // | evaluates both taps whatever the first returns, so one full J, K round always
            // happens; with minRepeatCount 2 that round alone must not fire.
            Assert.False(Tap(KeyboardKeyCode.J, twice.IsTriggered) | Tap(KeyboardKeyCode.K, twice.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.J, twice.IsTriggered));
            // The second J, K round meets the repeat count and fires on K.
            Assert.True(Tap(KeyboardKeyCode.K, twice.IsTriggered));
        }

        [Fact]
        public void Combo_OutOfOrderOrTooSlow_DoesNotFire()
        {
            ComboButtonAction action = Combo(1, KeyboardKeyCode.J, KeyboardKeyCode.K, KeyboardKeyCode.L);
            // K is held down first, so J and L are tapped while K is held and then K is released:
            // no J, K, L order is ever formed.
            Assert.False(Press(KeyboardKeyCode.K, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.J, action.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.L, action.IsTriggered));
            Assert.False(Release(KeyboardKeyCode.K, action.IsTriggered));
            ComboButtonAction slow = Combo(1, KeyboardKeyCode.J, KeyboardKeyCode.K, KeyboardKeyCode.L);
            Assert.False(Tap(KeyboardKeyCode.J, slow.IsTriggered));
            Assert.False(Tap(KeyboardKeyCode.K, slow.IsTriggered));
            // This gap matches maxDuration 1, so L comes too late and the combo does not complete.
            Frame(1);
            Assert.False(Tap(KeyboardKeyCode.L, slow.IsTriggered));
        }

        [Fact]
        public void Combo_AddCombo_KeepsItsButtons()
        {
            var button = new BindingButton();
            button.SetBindingButton(KeyboardKeyCode.J);
            var action = new ComboButtonAction();
            action.AddCombo(new List<BindingButton> { button });
            // The buttons passed to AddCombo must be kept, so a one-key combo fires on the first
            // press.
            Assert.True(Press(KeyboardKeyCode.J, action.IsTriggered));
        }

        [Fact]
        public void Axis1D_ButtonPairOrRawAxis()
        {
            var keys = new Axis1DAction();
            // D is the positive key and A the negative one.
            keys.Dimension.SetDimensionKey(KeyboardKeyCode.D, KeyboardKeyCode.A);
            var stick = new Axis1DAction();
            stick.Dimension.SetDimensionKey(AxisType.XboxLY);
            Key(KeyboardKeyCode.A, true);
            Pad.Move(PadAxis.LY, -1);
            Frame();
            Assert.Equal(-1, keys.GetAxisValue());
            Assert.Equal(-1, keys.GetAxisInfo()[0].Value);
            Assert.Equal(-1, stick.GetAxisValue());
            Key(KeyboardKeyCode.D, true);
            Frame();
            // With both A and D down the value is 1, not 0.
            Assert.Equal(1, keys.GetAxisValue());
            Key(KeyboardKeyCode.D, false);
            Key(KeyboardKeyCode.A, false);
            Frame();
            Assert.Equal(0, keys.GetAxisValue());
        }

        [Fact]
        public void Axis2D_EachDimensionReadsOnItsOwn()
        {
            var move = new Axis2DAction();
            move.Horizontal.SetDimensionKey(KeyboardKeyCode.RightArrow, KeyboardKeyCode.LeftArrow);
            move.Vertical.SetDimensionKey(AxisType.MouseY);
            Key(KeyboardKeyCode.LeftArrow, true);
            // Only the second component, 0.5, reaches Vertical, which reads MouseY; the first
            // argument, 5, must not show up in the result.
            Input.MoveMouse(5, 0.5f);
            Frame();
            Assert.Equal(new Vector2(-1, 0.5f), move.GetAxisValue());
            InputAxisInfo[] infos = move.GetAxisInfo();
            Assert.Equal(new[] { -1, 0.5f }, new[] { infos[0].Value, infos[1].Value });
            Key(KeyboardKeyCode.LeftArrow, false);
            Frame();
            // The vertical mouse reading is 0 in this frame because no new mouse movement is
            // given.
            Assert.Equal(Vector2.zero, move.GetAxisValue());
        }

        [Fact]
        public void InputAny_CountsOnlyIncludedDevices()
        {
            var any = new InputAny();
            var noKeyboard = new InputAny { includeKeyboard = false };
            Assert.False(any.GetAnyInput());
            Key(KeyboardKeyCode.Z, true);
            Frame();
            Assert.True(any.GetAnyInput());
            // noKeyboard ignores the Z key but must still see pad stick movement and mouse motion.
            Assert.False(noKeyboard.GetAnyInput());
            Key(KeyboardKeyCode.Z, false);
            Pad.Move(PadAxis.RX, 1);
            Frame();
            Assert.True(noKeyboard.GetAnyInput());
            Pad.Move(PadAxis.RX, 0);
            Input.MoveMouse(1, 0);
            Frame();
            Assert.True(noKeyboard.GetAnyInput());
        }
    }
}

/*
 * Sets keyboard, mouse and pad states through Input, Pad and Time, steps frames, and checks what
 * GInput reports: press and release edges, held state, per-frame mouse motion, pad axes and dead
 * zone, vibration, the current device and input name, and axis values by type. RuntimeTestBase
 * resets this shared static state before and after every test. Its helpers change an input first
 * and then advance a frame, so a read sees the change on that frame. Input state and Console.Out
 * are global, which is why the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using BelbeRo;
using UnityEngine;
using XInputInterface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelbeRo.Tests
{
    /// <summary>
    /// xUnit builds a fresh instance for each test and disposes it afterwards, so Reset runs both
    /// before and after every test in the derived classes.
    /// </summary>
    public abstract class RuntimeTestBase : IDisposable
    {
        protected RuntimeTestBase()
        {
            Reset();
        }

        public void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Releases every keyboard and mouse key and disconnects the pad, then steps two 0.1 s
        /// frames with a pad read on each, so the next test's first frame starts from these
        /// releases already taken in.
        /// </summary>
        private static void Reset()
        {
            foreach (KeyboardKeyCode k in Enum.GetValues(typeof(KeyboardKeyCode)))
            {
                // Both key enums are cast to KeyCode to reach Input, so their values are used as
                // KeyCode values.
                Input.Release((KeyCode)k);
            }
            foreach (MouseKeyCode m in Enum.GetValues(typeof(MouseKeyCode)))
            {
                Input.Release((KeyCode)m);
            }
            Pad.Connect(false);
            for (int i = 0; i < 2; i++)
            {
                Time.NextFrame(0.1f);
                GInput.GetAnyXboxButton();
            }
        }

        /// <summary>
        /// Advances time by dt seconds, 0.1 by default; input set before the call shows up in
        /// GInput after it.
        /// </summary>
        protected static void Frame(float dt = 0.1f)
        {
            Time.NextFrame(dt);
        }

        protected static void Key(KeyboardKeyCode key, bool down)
        {
            if (down)
            {
                Input.Press((KeyCode)key);
            }
            else
            {
                Input.Release((KeyCode)key);
            }
        }

        /// <summary>
        /// The frame is advanced before read runs, so read sees the frame in which the last input
        /// change landed.
        /// </summary>
        protected static bool Step(Func<bool> read, float dt = 0.1f)
        {
            Time.NextFrame(dt);
            return read();
        }

        /// <summary>
        /// The key stays down after this returns until Release or Key(key, false) lifts it.
        /// </summary>
        protected static bool Press(KeyboardKeyCode key, Func<bool> read, float dt = 0.1f)
        {
            Key(key, true);
            return Step(read, dt);
        }

        protected static bool Release(KeyboardKeyCode key, Func<bool> read, float dt = 0.1f)
        {
            Key(key, false);
            return Step(read, dt);
        }

        /// <summary>
        /// Holds the key for one frame and lifts it on the next, returning true if read was true on
        /// either frame; for example, a down-edge read is true on the first frame and an up-edge
        /// read on the second.
        /// </summary>
        protected static bool Tap(KeyboardKeyCode key, Func<bool> read)
        {
            bool down = Press(key, read);
            return Release(key, read) | down;
        }

        /// <summary>
        /// Runs act with Console.Out redirected and returns what it wrote; finally restores the old
        /// writer even if act throws, and the exception then propagates without the text. Tests use
        /// this to look for logged messages.
        /// </summary>
        internal static string Logged(Action act)
        {
            TextWriter old = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                act();
            }
            finally
            {
                Console.SetOut(old);
            }
            return log.ToString();
        }
    }

    public class GInputTests : RuntimeTestBase
    {
        [Fact]
        public void KeyboardAndMouse_DownHeldUpMoveScroll()
        {
            // Every input changes before a single frame, so that frame reports them together as
            // down edges, with motion (2, -1) and scroll 1.
            Key(KeyboardKeyCode.W, true);
            Input.Press((KeyCode)MouseKeyCode.Right);
            Input.MoveMouse(2, -1);
            Input.Scroll(1);
            Frame();
            Assert.True(GInput.GetKeyboardKeyDown(KeyboardKeyCode.W));
            Assert.Equal(KeyboardKeyCode.W, GInput.GetAnyKeyboardKeyDown());
            Assert.True(GInput.GetMouseKeyDown(MouseKeyCode.Right));
            Assert.Equal(MouseKeyCode.Right, GInput.GetAnyMouseKeyDown());
            Assert.Equal(new Vector2(2, -1), GInput.GetMouseMove());
            // The vertical axis gives the y motion of -1 set above.
            Assert.Equal(-1, GInput.GetMouseAxis(MouseAxis.Vertical));
            Assert.Equal(1, GInput.GetMouseScrollWheel());
            // A frame with no new motion: keys read as held but not down, and mouse move and
            // scroll fall back to zero because they count per frame.
            Frame();
            Assert.False(GInput.GetKeyboardKeyDown(KeyboardKeyCode.W));
            Assert.True(GInput.GetKeyboardKey(KeyboardKeyCode.W));
            Assert.Equal(KeyboardKeyCode.W, GInput.GetAnyKeyboardKey());
            Assert.True(GInput.GetMouseKey(MouseKeyCode.Right));
            Assert.Equal(Vector2.zero, GInput.GetMouseMove());
            Assert.Equal(0, GInput.GetMouseAxis(MouseAxis.Scroll));
            Key(KeyboardKeyCode.W, false);
            Input.Release((KeyCode)MouseKeyCode.Right);
            // After the release frame the keys read as up edges and no longer as held.
            Frame();
            Assert.False(GInput.GetKeyboardKey(KeyboardKeyCode.W));
            Assert.True(GInput.GetKeyboardKeyUp(KeyboardKeyCode.W));
            Assert.Equal(KeyboardKeyCode.W, GInput.GetAnyKeyboardKeyUp());
            Assert.True(GInput.GetMouseKeyUp(MouseKeyCode.Right));
            Assert.Equal(MouseKeyCode.Right, GInput.GetAnyMouseKeyUp());
        }

        [Fact]
        public void Pad_EachButtonByXboxName_AxesPastDeadZone()
        {
            // The arrays pair by index, each pad button with the Xbox name GInput reports for it:
            // Start with Menu, Back with View, LeftThumb with L, LeftShoulder with LB.
            var pad = new[] { PadButtons.X, PadButtons.Y, PadButtons.A, PadButtons.B, PadButtons.Start, PadButtons.Back, PadButtons.LeftThumb, PadButtons.RightThumb, PadButtons.LeftShoulder, PadButtons.RightShoulder, PadButtons.Up, PadButtons.Down, PadButtons.Left, PadButtons.Right };
            var xbox = new[] { XboxButton.X, XboxButton.Y, XboxButton.A, XboxButton.B, XboxButton.Menu, XboxButton.View, XboxButton.L, XboxButton.R, XboxButton.LB, XboxButton.RB, XboxButton.Up, XboxButton.Down, XboxButton.Left, XboxButton.Right };
            // Each button passes through three frames: down edge, held, then up edge.
            for (int i = 0; i < pad.Length; i++)
            {
                Pad.Press(pad[i], true);
                Frame();
                Assert.True(GInput.GetXboxButtonDown(xbox[i]));
                Assert.Equal(xbox[i], GInput.GetAnyXboxButtonDown());
                Frame();
                Assert.False(GInput.GetXboxButtonDown(xbox[i]));
                Assert.True(GInput.GetXboxButton(xbox[i]));
                Assert.Equal(xbox[i], GInput.GetAnyXboxButton());
                Pad.Press(pad[i], false);
                Frame();
                Assert.True(GInput.GetXboxButtonUp(xbox[i]));
                Assert.Equal(xbox[i], GInput.GetAnyXboxButtonUp());
            }
            // LX at -1 reads -1 on the full axis, 1 on its negative half and 0 on its positive
            // half; RT at 1 reads 1.
            Pad.Move(PadAxis.LX, -1);
            Pad.Move(PadAxis.RT, 1);
            Frame();
            Assert.Equal(-1, GInput.GetXboxAxis(XboxAxis.LX));
            Assert.Equal(1, GInput.GetXboxAxis(XboxAxisDetail.LXNeg));
            Assert.Equal(0, GInput.GetXboxAxis(XboxAxisDetail.LXPos));
            Assert.Equal(1, GInput.GetXboxAxis(XboxAxisDetail.RT));
            // With Less and threshold -0.5, LX at -1 acts as a button: a down edge on the first
            // frame past it, held on the next.
            Assert.True(GInput.GetXboxAxisAsButtonDown(XboxAxis.LX, CompareType.Less, -0.5f));
            Frame();
            Assert.False(GInput.GetXboxAxisAsButtonDown(XboxAxis.LX, CompareType.Less, -0.5f));
            Assert.True(GInput.GetXboxAxisAsButton(XboxAxis.LX, CompareType.Less, -0.5f));
            // 0.2 on LX and 0.1 on RT are expected to read as zero and not count as controller
            // use.
            Pad.Move(PadAxis.LX, 0.2f);
            Pad.Move(PadAxis.RT, 0.1f);
            Frame();
            Assert.Equal(0, GInput.GetXboxAxis(XboxAxis.LX));
            Assert.False(GInput.AnyXboxControllerUse);
        }

        [Fact]
        public void Vibration_ReachesPlayerOnesMotors()
        {
            // Reset leaves the pad disconnected, so it is connected first. Setting one side alone
            // zeroes the other, as (1, 0) and (0, 0.75) show; the last call turns both motors off.
            Pad.Connect(true);
            GInput.SetVibration(0.5f, 0.25f);
            Assert.Equal((0.5f, 0.25f), Pad.Motors());
            GInput.SetLeftVibration(1);
            Assert.Equal((1f, 0f), Pad.Motors());
            GInput.SetRightVibration(0.75f);
            Assert.Equal((0f, 0.75f), Pad.Motors());
            GInput.SetVibration(0, 0);
        }

        [Fact]
        public void CurrentDeviceAndInputName_FollowWhatIsUsed()
        {
            // Right after Reset there is no input and the name is empty.
            Assert.False(GInput.AnyInput);
            Assert.Equal(string.Empty, GInput.GetCurrentInputName());
            Key(KeyboardKeyCode.W, true);
            Input.MoveMouse(0.5f, 0);
            // Mouse motion and W in the same frame: the name reports the motion, the variant
            // without mouse move reports W, and the device reads Mouse.
            Frame();
            Assert.True(GInput.AnyInput);
            Assert.Equal("MouseMove", GInput.GetCurrentInputName());
            Assert.Equal("W", GInput.GetCurrentInputNameWithoutMouseMove());
            Assert.Equal(InputDevice.Mouse, GInput.GetCurrentInputType());
            // On the next frame the mouse is still but W is held, so W and Keyboard take over.
            Frame();
            Assert.Equal("W", GInput.GetCurrentInputName());
            Assert.Equal(InputDevice.Keyboard, GInput.GetCurrentInputType());
            Key(KeyboardKeyCode.W, false);
            Pad.Press(PadButtons.B, true);
            // Pad inputs are named with an XboxButton or XboxAxis prefix.
            Frame();
            Assert.Equal("XboxButtonB", GInput.GetCurrentInputName());
            Assert.Equal(InputDevice.XboxOneController, GInput.GetCurrentInputType());
            Pad.Press(PadButtons.B, false);
            Pad.Move(PadAxis.LT, 1);
            Frame();
            Assert.Equal("XboxAxisLT", GInput.GetCurrentInputNameWithoutMouseMove());
            Pad.Move(PadAxis.LT, 0);
            Input.Scroll(-1);
            Frame();
            Assert.Equal("MouseScrollDown", GInput.GetCurrentInputName());
            Assert.Equal(InputDevice.Mouse, GInput.GetCurrentInputType());
            // With nothing active the name goes empty, yet the device type keeps the last one
            // used, Mouse.
            Frame();
            Assert.False(GInput.AnyInput);
            Assert.Equal(string.Empty, GInput.GetCurrentInputNameWithoutMouseMove());
            Assert.Equal(InputDevice.Mouse, GInput.GetCurrentInputType());
        }

        [Fact]
        public void AxisValue_ReadsTheDeviceAxisOfEachAxisType()
        {
            var pad = new[] { PadAxis.LX, PadAxis.LY, PadAxis.RX, PadAxis.RY, PadAxis.LT, PadAxis.RT };
            var types = new[] { AxisType.XboxLX, AxisType.XboxLY, AxisType.XboxRX, AxisType.XboxRY, AxisType.XboxLT, AxisType.XboxRT };
            // For each pad axis set to 1, every AxisType is checked: only the matching one reads 1
            // and all the others, mouse types included, read 0. The axis goes back to 0 before the
            // next one.
            for (int i = 0; i < pad.Length; i++)
            {
                Pad.Move(pad[i], 1);
                Frame();
                foreach (AxisType t in Enum.GetValues(typeof(AxisType)))
                {
                    Assert.Equal(t == types[i] ? 1 : 0, GInput.GetAxisValue(t));
                }
                Pad.Move(pad[i], 0);
            }
            // Mouse values come through unscaled: motion (3, 4) and scroll -2.
            Input.MoveMouse(3, 4);
            Input.Scroll(-2);
            Frame();
            Assert.Equal(3, GInput.GetAxisValue(AxisType.MouseX));
            Assert.Equal(4, GInput.GetAxisValue(AxisType.MouseY));
            Assert.Equal(-2, GInput.GetAxisValue(AxisType.MouseScroll));
        }
    }
}

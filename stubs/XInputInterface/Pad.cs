// Host-side C# of the pad stand-in: the host holds player one's pad state here (buttons, sticks, triggers),
// and each change is handed to the native stand-in, which the runtime reads as a plugged-in pad.
// Motors reads back the vibration the runtime last set.
using System;
using System.Runtime.InteropServices;

namespace XInputInterface
{
    /// <summary>The native library's button bits.</summary>
    [Flags]
    public enum PadButtons : ushort
    {
        Up = 0x0001, Down = 0x0002, Left = 0x0004, Right = 0x0008,
        Start = 0x0010, Back = 0x0020, LeftThumb = 0x0040, RightThumb = 0x0080,
        LeftShoulder = 0x0100, RightShoulder = 0x0200,
        A = 0x1000, B = 0x2000, X = 0x4000, Y = 0x8000,
    }

    public enum PadAxis { LX, LY, RX, RY, LT, RT }

    public static class Pad
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct State
        {
            public uint packetNumber;
            public ushort buttons;
            public byte leftTrigger, rightTrigger;
            public short thumbLX, thumbLY, thumbRX, thumbRY;
        }

        [DllImport("XInputInterface")] private static extern void XInputHostSetState(uint player, int connected, ref State state);
        [DllImport("XInputInterface")] private static extern void XInputHostGetMotors(uint player, out float left, out float right);

        private static State state;

        public static void Connect(bool connected)
        {
            state = connected ? state : default;
            XInputHostSetState(0, connected ? 1 : 0, ref state);
        }

        public static void Press(PadButtons button, bool down)
        {
            state.buttons = (ushort)(down ? state.buttons | (ushort)button : state.buttons & ~(ushort)button);
            XInputHostSetState(0, 1, ref state);
        }

        /// <summary>Sticks take -1..1, triggers 0..1.</summary>
        public static void Move(PadAxis axis, float value)
        {
            short stick = (short)Math.Clamp(value * short.MaxValue, -short.MaxValue, short.MaxValue);
            byte trigger = (byte)Math.Clamp(value * byte.MaxValue, 0, byte.MaxValue);
            switch (axis)
            {
                case PadAxis.LX: state.thumbLX = stick; break;
                case PadAxis.LY: state.thumbLY = stick; break;
                case PadAxis.RX: state.thumbRX = stick; break;
                case PadAxis.RY: state.thumbRY = stick; break;
                case PadAxis.LT: state.leftTrigger = trigger; break;
                case PadAxis.RT: state.rightTrigger = trigger; break;
            }
            XInputHostSetState(0, 1, ref state);
        }

        public static (float left, float right) Motors()
        {
            XInputHostGetMotors(0, out float left, out float right);
            return (left, right);
        }
    }
}

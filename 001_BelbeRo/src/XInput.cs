using BelbeRo;
using UnityEngine;

namespace XInputDotNetPure
{
    /// <summary>
    /// Reads pads through the native library XInputInterface (see Imports).
    /// </summary>
    public static class GamePad
    {
        /// <summary>
        /// The pad is connected when the native call returns 0.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            uint result = Imports.XInputGamePadGetState((uint)playerIndex, out GamePadState.RawState raw);
            return new GamePadState(result == 0, raw);
        }

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Imports.XInputGamePadSetState((uint)playerIndex, leftMotor, rightMotor);
        }
    }

    /// <summary>
    /// Frame-based reading of the pads: each pad is read once per frame (Time.frameCount) and the
    /// frame before is kept, so Down and Up are true only in the frame a button changed.
    /// </summary>
    public static class XInput
    {
        private static readonly int[] readFrame = { -1, -1, -1, -1 };
        private static readonly GamePadState[] current = new GamePadState[4];
        private static readonly GamePadState[] previous = new GamePadState[4];

        /// <summary>
        /// The native library's button bits, indexed by XboxButton.
        /// </summary>
        private static readonly ushort[] buttonMasks =
        {
            0x0000, // None
            0x4000, // X
            0x8000, // Y
            0x1000, // A
            0x2000, // B
            0x0010, // Menu: Start
            0x0020, // View: Back
            0x0040, // L: left stick press
            0x0080, // R: right stick press
            0x0100, // LB
            0x0200, // RB
            0x0001, // Up
            0x0002, // Down
            0x0004, // Left
            0x0008, // Right
        };

        private static GamePadState Current(PlayerIndex player)
        {
            int i = (int)player;
            if (readFrame[i] != Time.frameCount)
            {
                previous[i] = current[i];
                current[i] = GamePad.GetState(player);
                readFrame[i] = Time.frameCount;
            }
            return current[i];
        }

        private static bool IsPressed(GamePadState state, XboxButton button)
        {
            return state != null && (state.Buttons & buttonMasks[(int)button]) != 0;
        }

        public static bool GetButton(PlayerIndex player, XboxButton button)
        {
            return IsPressed(Current(player), button);
        }

        public static bool GetButtonDown(PlayerIndex player, XboxButton button)
        {
            return IsPressed(Current(player), button) && !IsPressed(previous[(int)player], button);
        }

        public static bool GetButtonUp(PlayerIndex player, XboxButton button)
        {
            return !IsPressed(Current(player), button) && IsPressed(previous[(int)player], button);
        }

        public static float GetAxis(PlayerIndex player, XboxAxis axis)
        {
            return Read(Current(player), axis);
        }

        private static float Read(GamePadState state, XboxAxis axis)
        {
            if (state == null) return 0;
            switch (axis)
            {
                case XboxAxis.LX: return state.LeftStick.x;
                case XboxAxis.LY: return state.LeftStick.y;
                case XboxAxis.RX: return state.RightStick.x;
                case XboxAxis.RY: return state.RightStick.y;
                case XboxAxis.LT: return state.LeftTrigger;
                case XboxAxis.RT: return state.RightTrigger;
                default: return 0;
            }
        }

        /// <summary>
        /// One half of a stick axis as a value of 0 or more, or a trigger.
        /// </summary>
        public static float GetAxis(PlayerIndex player, XboxAxisDetail axisDetail)
        {
            int detail = (int)axisDetail;
            if (axisDetail == XboxAxisDetail.LT) return GetAxis(player, XboxAxis.LT);
            if (axisDetail == XboxAxisDetail.RT) return GetAxis(player, XboxAxis.RT);
            // LXPos, LXNeg, LYPos, ... pair up with LX, LY, RX, RY.
            float value = GetAxis(player, (XboxAxis)(detail / 2));
            return detail % 2 == 0 ? System.Math.Max(value, 0) : System.Math.Max(-value, 0);
        }

        public static bool GetAxisAsButton(PlayerIndex player, XboxAxis axis, float cmpBase, CompareType cmpType)
        {
            return Compare(Read(Current(player), axis), cmpBase, cmpType);
        }

        public static bool GetAxisAsButtonDown(PlayerIndex player, XboxAxis axis, float cmpBase, CompareType cmpType)
        {
            return GetAxisAsButton(player, axis, cmpBase, cmpType) && !Compare(Read(previous[(int)player], axis), cmpBase, cmpType);
        }

        private static bool Compare(float value, float cmpBase, CompareType cmpType)
        {
            switch (cmpType)
            {
                case CompareType.Greater: return value > cmpBase;
                case CompareType.GreaterOrEqual: return value >= cmpBase;
                case CompareType.Less: return value < cmpBase;
                case CompareType.LessOrEqual: return value <= cmpBase;
                case CompareType.Equal: return value == cmpBase;
                case CompareType.NotEqualTo: return value != cmpBase;
                default: return false;
            }
        }
    }
}

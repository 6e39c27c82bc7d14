using System.Runtime.InteropServices;
using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// One reading of a pad: sticks in -1..1 and triggers in 0..1, dead zone applied. A pad that
    /// is not connected reads all released and zero.
    /// </summary>
    public class GamePadState
    {
        /// <summary>
        /// Laid out as the native XINPUT_STATE, which the native library fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawState
        {
            public uint dwPacketNumber;
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }

        // The native library's standard dead zones.
        private const int LEFT_THUMB_DEADZONE = 7849;
        private const int RIGHT_THUMB_DEADZONE = 8689;
        private const int TRIGGER_THRESHOLD = 30;

        public ushort Buttons { get; }
        public Vector2 LeftStick { get; }
        public Vector2 RightStick { get; }
        public float LeftTrigger { get; }
        public float RightTrigger { get; }

        /// <summary>
        /// Applies the default dead zone: each stick axis and trigger on its own.
        /// </summary>
        internal GamePadState(bool isConnected, RawState raw)
        {
            if (!isConnected) return;
            Buttons = raw.wButtons;
            LeftStick = new Vector2(ApplyDeadZone(raw.sThumbLX, LEFT_THUMB_DEADZONE, short.MaxValue), ApplyDeadZone(raw.sThumbLY, LEFT_THUMB_DEADZONE, short.MaxValue));
            RightStick = new Vector2(ApplyDeadZone(raw.sThumbRX, RIGHT_THUMB_DEADZONE, short.MaxValue), ApplyDeadZone(raw.sThumbRY, RIGHT_THUMB_DEADZONE, short.MaxValue));
            LeftTrigger = ApplyDeadZone(raw.bLeftTrigger, TRIGGER_THRESHOLD, byte.MaxValue);
            RightTrigger = ApplyDeadZone(raw.bRightTrigger, TRIGGER_THRESHOLD, byte.MaxValue);
        }

        /// <summary>
        /// Rescales what lies past the dead zone to 0..1, keeping the sign.
        /// </summary>
        private static float ApplyDeadZone(float value, float deadZone, float max)
        {
            float magnitude = Mathf.Clamp(System.Math.Abs(value), 0, max);
            if (magnitude <= deadZone) return 0;
            return System.Math.Sign(value) * (magnitude - deadZone) / (max - deadZone);
        }
    }
}

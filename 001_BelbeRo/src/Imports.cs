/*
 * Declares P/Invoke entry points into the native XInputInterface library to read and set a
 * gamepad's state by player index.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// DLL Imports functions
    /// </summary>
    internal class Imports
    {
        /// <summary>
        /// The platform's native loader resolves this library name at the first call.
        /// </summary>
        internal const string DLLName = "XInputInterface";

        [DllImport(DLLName, EntryPoint = "XInputGamePadGetState")]
        public static extern uint XInputGamePadGetState(uint playerIndex, out GamePadState.RawState state);

        [DllImport(DLLName, EntryPoint = "XInputGamePadSetState")]
        public static extern void XInputGamePadSetState(uint playerIndex, float leftMotor, float rightMotor);
    }
}

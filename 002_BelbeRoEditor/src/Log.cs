using UnityEngine;

namespace BelbeRo.Editor
{
    internal static class Log
    {
        /// <summary>
        /// Toggles Unity's global logger, which silences all logging, not only messages from this
        /// tool.
        /// </summary>
        public static bool LogEnable { get => Debug.unityLogger.logEnabled; set => Debug.unityLogger.logEnabled = value; }
        public static void Print(string msg)
        {
            // Every message is prefixed with "[BelbeRo]" so it can be filtered in the console.
            Debug.LogFormat("{0}: {1}", "[BelbeRo]", msg);
        }
        public static void PrintError(string msg)
        {
            Debug.LogErrorFormat("{0}: {1}", "[BelbeRo]", msg);
        }
        public static void PrintWarning(string msg)
        {
            Debug.LogWarningFormat("{0}: {1}", "[BelbeRo]", msg);
        }
    }
}

using UnityEngine;

namespace BelbeRo
{
    internal static class Log
    {
        public static void PrintError(string msg)
        {
            // Every message is prefixed with Constance.DEBUG_NAME so it can be filtered in the console.
            Debug.LogErrorFormat("{0}: {1}", Constance.DEBUG_NAME, msg);
        }
        public static void PrintWarning(string msg)
        {
            Debug.LogWarningFormat("{0}: {1}", Constance.DEBUG_NAME, msg);
        }
    }
}

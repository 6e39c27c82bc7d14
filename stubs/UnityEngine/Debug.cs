// Stand-in for Unity's Debug: messages go to the console, warnings and errors marked;
// Debug.unityLogger.logEnabled turns them all off.
using System;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;

        internal void Write(string mark, object message)
        {
            // A null message prints just the mark here, while Unity logs the word Null.
            if (logEnabled) Console.WriteLine(mark + message);
        }
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Write(string.Empty, message);
        public static void LogWarning(object message) => unityLogger.Write("Warning: ", message);
        public static void LogError(object message) => unityLogger.Write("Error: ", message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }
}

// Stand-in for UnityEngine.Debug (Unity engine): the player log, written to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Stand-in only: every log line as (kind, message), kind being "Log", "Warning", "Error" or "Exception".
        public static event Action<string, string> LogReceived;

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }

        private static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine("[" + kind + "] " + text);
            var handler = LogReceived;
            if (handler != null) handler(kind, text);
        }
    }
}

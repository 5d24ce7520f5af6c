// Stand-in of the Unity engine: Debug, which prints to the console with a prefix.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {

        static void Write(string prefix, object message) => Console.WriteLine("[" + prefix + "] " + (message ?? "Null"));

        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);
        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message); }
    }
}

// Stand-in of the Unity engine: Debug, which prints to the console with a prefix. A line logged on another thread
// is printed on the main thread at the next frame, so the console is written by one thread only.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            string line = "[" + prefix + "] " + (message ?? "Null");
            if (Engine.OnMainThread) Console.WriteLine(line);
            else Engine.Post(() => Console.WriteLine(line));
        }

        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
    }
}

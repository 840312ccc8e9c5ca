// Stand-in for UnityEngine.Debug and the log side of Application (Unity is not here): logs go to
// standard error; errors and exceptions are also kept in EngineLoop.Errors for the tests.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        /// <summary>
        /// These draw nothing, where Unity's editor shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception)
                EngineLoop.Errors.Add(message is Exception ex ? ex.ToString() : text);
            if (Application.logToConsole || type == LogType.Exception)
                Console.Error.WriteLine("[" + type + "] " + (message is Exception ex2 ? ex2.ToString() : text));
            Application.RaiseLog(text, message is Exception ex3 ? ex3.StackTrace ?? "" : "", type);
        }
    }
}

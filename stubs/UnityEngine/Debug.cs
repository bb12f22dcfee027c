// Stand-in for UnityEngine.Debug: log lines go to standard output (or to Engine.LogWriter when set).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where log lines go; start/ may point it elsewhere to keep the console readable.</summary>
        public static TextWriter LogWriter = Console.Out;

        private static void Write(string kind, object message)
        {
            lock (LogWriter) LogWriter.WriteLine(kind + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("[log] ", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }
        public static void LogException(Exception exception) { Write("[exception] ", exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}

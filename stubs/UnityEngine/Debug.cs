// Stand-in for UnityEngine.Debug (the Unity engine is not on these machines): the log goes to standard output and
// to Application.logMessageReceived; the drawing calls draw nothing, there is no screen.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert (1), which this stub leaves out.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>
        /// This stub always gives true; Unity gives true in its editor and in development builds,
        /// and false in other builds.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Application.OnLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
            Console.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.OnLog(text, "", type);
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
    }
}

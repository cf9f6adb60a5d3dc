// Stand-in for UnityEngine's Debug (the engine is not here): every message is one line on the console.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        private static readonly object s_lock = new object();

        /// <summary>
        /// Always true in this stub, while Unity gives false in a player built without the
        /// development option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, Format(message), null); }
        /// <summary>
        /// The context is ignored in this stub, while Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, Format(message), null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }

        public static void LogWarning(object message) { Write(LogType.Warning, Format(message), null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Format(message), null); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }

        public static void LogError(object message) { Write(LogType.Error, Format(message), null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Format(message), null); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                Write(LogType.Exception, "NullReferenceException: exception is null", null);
                return;
            }
            Exception shown = exception;
            while (shown is System.Reflection.TargetInvocationException && shown.InnerException != null)
                shown = shown.InnerException;
            string message = shown.GetType().Name + ": " + shown.Message;
            string stack = shown.StackTrace ?? string.Empty;
            string firstFrame = stack.Split('\n')[0].Trim();
            Write(LogType.Exception, firstFrame.Length > 0 ? message + " (" + firstFrame + ")" : message, stack);
        }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, Object context) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Format(message), null); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, Format(message), null); }
        public static void Assert(bool condition, string message, Object context) { if (!condition) Write(LogType.Assert, message, null); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

        /// <summary>
        /// Every DrawLine and DrawRay body is empty in this stub, unlike Unity, which draws the
        /// line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }

        private static string Format(object message)
        {
            if (message == null)
                return "Null";
            if (message is Object o && o == null)
                return "null";
            return message.ToString();
        }

        private static void Write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[Warning] "; break;
                case LogType.Error: prefix = "[Error] "; break;
                case LogType.Assert: prefix = "[Assert] "; break;
                case LogType.Exception: prefix = "[Exception] "; break;
                default: prefix = string.Empty; break;
            }
            string line = (prefix + message).Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
            lock (s_lock)
            {
                System.Console.Out.WriteLine(line);
                System.Console.Out.Flush();
            }
            Application.RaiseLogMessage(message, stackTrace ?? string.Empty, type);
        }
    }
}

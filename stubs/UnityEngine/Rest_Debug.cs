// Stand-in for the Unity engine: Debug, ILogger / Logger and LogType.
// Every message goes to standard output, one line each, prefixed by its kind for warnings,
// errors and exceptions ("Warning: ", "Error: ", "Exception: "). Tests can also listen to
// Debug.LogReceived (kind, text) to assert on what was logged.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }

        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    /// <summary>Writes to standard output and raises Debug.LogReceived.</summary>
    public class DebugLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            // With null or no args the format is written as it stands, so "{{" stays doubled and a
            // lone brace passes; Unity's handler always runs string.Format, which turns "{{" into
            // "{" and throws on a lone brace or a null args array.
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            Debug.Write(logType, text);
        }

        public void LogException(Exception exception, Object context)
        {
            Debug.Write(LogType.Exception, exception == null ? "Null" : exception.ToString());
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        /// <summary>Messages of this kind and the more severe kinds pass (Unity's order: Error, Assert, Warning, Log; Exception always).</summary>
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }

        /// <summary>
        /// Uses plain ToString, so numbers follow the current culture; Unity's Logger formats
        /// IFormattable messages with the invariant culture.
        /// </summary>
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        static string Tagged(string tag, object message) { return tag + ": " + Text(message); }

        void Emit(LogType logType, string text, Object context)
        {
            if (IsLogTypeAllowed(logType) && logHandler != null) logHandler.LogFormat(logType, context, "{0}", text);
        }

        public void Log(LogType logType, object message) { Emit(logType, Text(message), null); }
        public void Log(LogType logType, object message, Object context) { Emit(logType, Text(message), context); }
        public void Log(LogType logType, string tag, object message) { Emit(logType, Tagged(tag, message), null); }
        public void Log(LogType logType, string tag, object message, Object context) { Emit(logType, Tagged(tag, message), context); }
        public void Log(object message) { Emit(LogType.Log, Text(message), null); }
        public void Log(string tag, object message) { Emit(LogType.Log, Tagged(tag, message), null); }
        public void Log(string tag, object message, Object context) { Emit(LogType.Log, Tagged(tag, message), context); }
        public void LogWarning(string tag, object message) { Emit(LogType.Warning, Tagged(tag, message), null); }
        public void LogWarning(string tag, object message, Object context) { Emit(LogType.Warning, Tagged(tag, message), context); }
        public void LogError(string tag, object message) { Emit(LogType.Error, Tagged(tag, message), null); }
        public void LogError(string tag, object message, Object context) { Emit(LogType.Error, Tagged(tag, message), context); }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType) && logHandler != null) logHandler.LogFormat(logType, null, format, args);
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType) && logHandler != null) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception) { LogException(exception, null); }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled && logHandler != null) logHandler.LogException(exception, context);
        }
    }

    public static class Debug
    {
        static readonly ILogger s_Logger = new Logger(new DebugLogHandler());

        /// <summary>Raised for every message written (kind, text), on the thread that logged it.</summary>
        public static event Action<LogType, string> LogReceived;

        public static ILogger logger { get { return s_Logger; } }
        public static ILogger unityLogger { get { return s_Logger; } }
        /// <summary>
        /// Always true here; Unity answers false in a release (non-development) player.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        internal static void Write(LogType logType, string text)
        {
            string prefix;
            switch (logType)
            {
                case LogType.Warning: prefix = "Warning: "; break;
                case LogType.Error: prefix = "Error: "; break;
                case LogType.Assert: prefix = "Assert: "; break;
                case LogType.Exception: prefix = "Exception: "; break;
                default: prefix = ""; break;
            }
            System.Console.Out.WriteLine(prefix + text);
            Action<LogType, string> handler = LogReceived;
            if (handler != null) handler(logType, text);
        }

        public static void Log(object message) { s_Logger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { s_Logger.Log(LogType.Log, message, context); }
        public static void LogWarning(object message) { s_Logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { s_Logger.Log(LogType.Warning, message, context); }
        public static void LogError(object message) { s_Logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { s_Logger.Log(LogType.Error, message, context); }
        public static void LogException(Exception exception) { s_Logger.LogException(exception); }
        public static void LogException(Exception exception, Object context) { s_Logger.LogException(exception, context); }
        public static void LogFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Log, format, args); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, format, args); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, format, args); }

        /// <summary>
        /// Runs in every build here; Unity compiles Debug.Assert calls away unless UNITY_ASSERTIONS
        /// is defined.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) s_Logger.Log(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) s_Logger.Log(LogType.Assert, message);
        }

        /// <summary>
        /// The draw calls do nothing here, unlike Unity, which draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        /// <summary>
        /// Does nothing here; Unity pauses the Editor.
        /// </summary>
        public static void Break() { }
    }
}

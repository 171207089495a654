// Stand-in for UnityEngine.Debug and UnityEngine.LogType (Unity engine): writes each message to the
// console and raises Application.logMessageReceived and logMessageReceivedThreaded.
using System.Globalization;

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

    public static partial class Debug
    {
        static readonly object s_lock = new object();

        public static void Log(object message) { Write(LogType.Log, message); }

        /// <summary>
        /// The context object is ignored in this stub; Unity uses it to link the message to that
        /// object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, Format(format, args)); }

        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }

        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }

        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, Format(format, args)); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write(LogType.Assert, "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write(LogType.Assert, message);
        }

        static string Format(string format, object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            // Plain messages reach the log events with an empty stack trace in this stub, whereas
            // Unity passes the captured call stack.
            Emit(type, text, "");
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            lock (s_lock)
            {
                string prefix = type == LogType.Log ? "" : type + ": ";
                Console.WriteLine(prefix + (type == LogType.Exception ? stackTrace : condition));
                Application.RaiseLog(condition, stackTrace, type);
            }
        }
    }
}

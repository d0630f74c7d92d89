// Stands in for UnityEngine.Debug: each message is one line through Headless.Log; warnings, errors and
// exceptions are marked.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Headless.Log(Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message, Object context)
        {
            // The context object is ignored in this stub, while Unity uses it to link the message
            // to that object.
            Headless.Log("[warning] " + Text(message));
        }

        public static void LogError(object message)
        {
            Headless.Log("[error] " + Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Headless.Log("[exception] " + exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}

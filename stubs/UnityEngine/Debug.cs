// Stand-in for UnityEngine.Debug: the log, kept for the host and written where the host says.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Host-facing: every message logged ("Log: ", "Warning: ", "Error: " before it).</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>Host-facing: where the log is written as well; null writes it nowhere else.</summary>
        public static System.IO.TextWriter Output;

        private static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            if (Messages.Count > 10000)
            {
                Messages.RemoveRange(0, 5000);
            }
            Messages.Add(line);
            Output?.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write("Log", string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write("Warning", string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write("Error", string.Format(format, args));
        }
    }
}

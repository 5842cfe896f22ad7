// Stand-in for Unity's Debug: each message is printed to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object gate = new object();

        public static void Log(object message)
        {
            Write(Text(message));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Write("Error: " + Text(message));
        }

        // The exception's type and message, then its stack.
        public static void LogException(Exception exception)
        {
            LogException(exception, null);
        }

        /// <summary>
        /// The context argument plays no part in this stub; Unity uses it to link the message to
        /// that object in the Console.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
            {
                return;
            }
            Type t = exception.GetType();
            string typeName = t.Namespace == "System" ? t.Name : t.FullName;
            string text = typeName + ": " + exception.Message;
            if (exception.StackTrace != null)
            {
                foreach (string line in exception.StackTrace.Split('\n'))
                {
                    if (!IsEngineFrame(line))
                    {
                        text += Environment.NewLine + line.TrimEnd('\r');
                    }
                }
            }
            Write(text);
        }

        // The frames of the engine's own calling machinery are left out, as the script's stack is what matters.
        private static bool IsEngineFrame(string line)
        {
            return line.Contains(" System.Reflection.") || line.Contains("InvokeStub_") || line.Contains(" UnityEngine.Engine.")
                || line.Contains(" UnityEngine.CoroutineRunner.") || line.Contains(" UnityEngine.EngineLoop.");
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(string line)
        {
            lock (gate)
            {
                Console.Out.WriteLine(line);
            }
        }
    }
}

// Stand-in for UnityEngine.AndroidJavaClass: the Java ad SDK is absent, so calls are recorded, answered from a table, and called back as the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        // Host-facing: every static call made (Java class, method, arguments), cleared with the world.
        public static readonly List<(string Class, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        // Host-facing: what a call with a result answers, by method name; default(T) when absent.
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        // Host-facing: the callback a call brings back through UnitySendMessage a frame later, by method name (receiver, its method, message).
        public static readonly Dictionary<string, (string Object, string Method, string Message)> Replies = new Dictionary<string, (string, string, string)>();

        private static readonly List<(int Frame, string Object, string Method, string Message)> s_replies = new List<(int, string, string, string)>();

        private readonly string m_className;

        static AndroidJavaClass()
        {
            EngineHost.Clearing += () =>
            {
                Calls.Clear();
                s_replies.Clear();
            };
            EngineHost.Updating += () =>
            {
                foreach (var reply in s_replies.Where(r => r.Frame < Time.frameCount).ToList())
                {
                    s_replies.Remove(reply);
                    UnitySendMessage(reply.Object, reply.Method, reply.Message);
                }
            };
        }

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add((m_className, methodName, args));
            if (Replies.TryGetValue(methodName, out var reply))
            {
                s_replies.Add((Time.frameCount, reply.Object, reply.Method, reply.Message));
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return Answers.TryGetValue(methodName, out var answer) && answer is T t ? t : default(T);
        }

        // Host-facing: delivers the Java side's callback the way the SDK's UnitySendMessage does.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var target = GameObject.Find(objectName);
            if (target == null)
            {
                Debug.LogError("UnitySendMessage: no object named " + objectName);
                return;
            }
            target.SendMessage(methodName, message);
        }
    }
}

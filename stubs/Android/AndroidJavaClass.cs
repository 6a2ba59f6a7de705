// Stand-in for UnityEngine.AndroidJavaClass: the Java ad SDK is absent, so calls are recorded and answered from a table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        // Host-facing: every static call made (Java class, method, arguments), cleared with the world.
        public static readonly List<(string Class, string Method, object[] Args)> Calls = new List<(string, string, object[])>();

        // Host-facing: what a call with a result answers, by method name; default(T) when absent.
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        private readonly string m_className;

        static AndroidJavaClass()
        {
            EngineHost.Clearing += Calls.Clear;
        }

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add((m_className, methodName, args));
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

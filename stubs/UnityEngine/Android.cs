// Stand-in for the Unity engine's AndroidJavaObject and AndroidJavaClass (the Android device): each
// call is recorded for a host to read. A call that hands over a GameObject's name and one of its
// methods gets that method called back with a string, as a plugin does through UnitySendMessage;
// the storage plugin's saveFileByteData first writes the file under persistentDataPath and hands
// back its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>One call made on the Java side.</summary>
    public class AndroidJavaCall
    {
        public string ClassName { get; private set; }
        public string Method { get; private set; }

        public AndroidJavaCall(string className, string method)
        {
            ClassName = className;
            Method = method;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private const string StoragePlugin = "xyz.landarex.StorageManager";

        /// <summary>Every call made, in order; the host clears it.</summary>
        public static readonly List<AndroidJavaCall> Calls = new List<AndroidJavaCall>();

        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { Run(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Run(methodName, args); }

        /// <summary>A static field: an object field (such as UnityPlayer.currentActivity) is a new Java object.</summary>
        public T GetStatic<T>(string fieldName)
        {
            Calls.Add(new AndroidJavaCall(className, fieldName));
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public void Dispose()
        { }

        private void Run(string methodName, object[] args)
        {
            args = args ?? new object[0];
            Calls.Add(new AndroidJavaCall(className, methodName));
            string message = string.Empty;
            if (className == StoragePlugin && methodName == "saveFileByteData")
            {
                // saveFileByteData(fileName, bytes, length, callbackObjectName, callbackMethodName)
                string path = Path.Combine(Application.persistentDataPath, (string)args[0]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, ((byte[])args[1]).Take((int)args[2]).ToArray());
                message = path;
            }
            for (int i = 0; i + 1 < args.Length; i++)
            {
                var name = args[i] as string;
                var method = args[i + 1] as string;
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(method)) continue;
                var target = GameObject.Find(name);
                if (target != null && HasMethod(target, method))
                {
                    target.SendMessage(method, message);
                    return;
                }
            }
        }

        private static bool HasMethod(GameObject target, string method)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var component in target.GetComponents<Component>())
                for (var type = component.GetType(); type != null; type = type.BaseType)
                    if (type.GetMethods(flags).Any(m => m.Name == method)) return true;
            return false;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        { }
    }
}

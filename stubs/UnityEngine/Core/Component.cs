// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the lifecycle messages
// (found by name, private and inherited ones too), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal bool awoken;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        internal virtual void Refresh(bool active)
        {
            if (active && !awoken) { awoken = true; Messages.Send(this, "Awake", null); }
        }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool enableSent;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectValue != null) Refresh(gameObjectValue.activeInHierarchy && !gameObjectValue.IsAsset);
            }
        }
        public bool isActiveAndEnabled { get { return enableSent; } }

        internal override void Refresh(bool active)
        {
            base.Refresh(active);
            if (destroyed) return;
            bool on = active && enabledValue && gameObjectValue.activeInHierarchy;
            if (on && !enableSent) { enableSent = true; Messages.Send(this, "OnEnable", null); }
            else if (!on && enableSent) { enableSent = false; Messages.Send(this, "OnDisable", null); }
        }
    }

    /// <summary>
    /// Unlike Unity's MonoBehaviour, this stub offers only StartCoroutine(IEnumerator). It has no
    /// StopCoroutine, Invoke or string-named overloads.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }


    }

    /// <summary>Finds and calls message methods by name, as the engine does.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToList();
                found = methods.FirstOrDefault(m => m.GetParameters().Length == argc)
                    ?? (argc == 1 ? methods.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls the method if the component has it; exceptions are logged, as the engine does.</summary>
        internal static bool Send(Component target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            try
            {
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                var routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    /// <summary>Leaves a new component's serialized fields as Unity's serializer does: never null.</summary>
    internal static class Serialization
    {
        internal static void Prepare(object target)
        {
            for (var type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && (ft.IsSerializable || ft.Namespace == "UnityEngine.Events") && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        if (!(ft.Namespace ?? "").StartsWith("UnityEngine")) Prepare(value);
                    }
                }
        }
    }
}

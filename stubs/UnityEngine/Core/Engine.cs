// Stand-in for the Unity engine's player loop, scene loading and asset registry. This is the host
// API: a host (the tests, examples/Host) resets the world, registers scenes and prefabs, and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        Func<bool> ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Alive { get { return !done && owner != null && owner.gameObject.activeInHierarchy; } }
        internal bool Ready { get { return ready == null || ready(); } }

        internal void Advance()
        {
            ready = null;
            endOfFrame = false;
            while (!done)
            {
                if (!Alive) { done = true; return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        ready = () => Time.frameCount > frame && Time.time >= until - 1e-5f;
                        return;
                    case WaitForEndOfFrame _:
                        endOfFrame = true;
                        return;
                    case Coroutine other:
                        ready = () => other.done;
                        return;
                    case CustomYieldInstruction custom:
                        ready = () => !custom.keepWaiting;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        ready = () => Time.frameCount > frame;
                        return;
                }
            }
        }
    }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static string pendingScene;

        /// <summary>Scene names in build order (a scene's index is its place here).</summary>
        public static List<string> BuildScenes = new List<string>();
        public static string LoadedScene { get; private set; }

        /// <summary>Empties the world and gives it a fresh data folder, as a new run of the player.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            // The old world is torn down as on quitting: every object gets OnDisable and OnDestroy.
            foreach (var go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            foreach (var asset in assets.Values) asset.destroyed = true;
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); scenes.Clear(); assets.Clear();
            AndroidJavaObject.Calls.Clear();
            SWorker.SocialWorker.Posts.Clear();
            SWorker.SocialWorker.Result = SWorker.SocialWorkerResult.Success;
            UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
            UnityEngine.Advertisements.Advertisement.isInitialized = false;
            BuildScenes = new List<string>();
            pendingScene = null; LoadedScene = null;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            if (persistentDataPath == null)
                persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>An asset GameObject (a prefab) at a Resources path: what is added to it never wakes.</summary>
        public static GameObject Prefab(string resourcePath, string name = null)
        {
            var go = new GameObject(name ?? Path.GetFileName(resourcePath), false);
            go.isAsset = true;
            assets[resourcePath] = go;
            return go;
        }
        public static void RegisterAsset(string resourcePath, Object asset) { assets[resourcePath] = asset; }
        internal static Object Asset(string resourcePath)
        {
            return assets.TryGetValue(resourcePath, out var a) ? a : null;
        }
        internal static IEnumerable<Object> AssetsUnder(string folder)
        {
            return assets.Where(p => p.Key.StartsWith(folder + "/")).Select(p => p.Value);
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }
        /// <summary>Names a layer of the project's settings, so LayerMask.NameToLayer finds it.</summary>
        public static void DefineLayer(string name) { LayerMask.Define(name); }

        internal static void Adopt(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.ToList().Where(go => !go.destroyed && !go.IsAsset);
        }
        static IEnumerable<Component> SceneComponents()
        {
            return SceneObjects().SelectMany(go => go.components.ToList()).Where(c => !c.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c);
                go.transform.SetParent(null, true);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (component != null && !(component is Transform))
            {
                var b = component as Behaviour;
                if (b != null && b.enableSent) { b.enableSent = false; Messages.Send(b, "OnDisable", null); }
                if (component.awoken) Messages.Send(component, "OnDestroy", null);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        static void EachBehaviour(string message, object arg = null)
        {
            foreach (var c in SceneComponents())
            {
                var b = c as Behaviour;
                if (c.destroyed || (b != null && (!b.enableSent || !b.started))) continue;
                if (b == null && !c.awoken) continue;
                Messages.Send(c, message, arg);
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (var c in SceneComponents())
            {
                var b = c as Behaviour;
                if (b != null && b.enableSent && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Messages.Send(b, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per Step, whatever deltaTime is, unlike Unity, which
            // runs it zero or more times per frame to keep pace with its fixed timestep.
            EachBehaviour("FixedUpdate");
            EachBehaviour("Update");
            RunCoroutines(false);
            EachBehaviour("LateUpdate");
            RunCoroutines(true);
            foreach (var p in pendingDestroy.Where(p => p.Value <= Time.time + 1e-5f).ToList())
            {
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }
        public static void Steps(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Step(deltaTime);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!c.Alive) { c.done = true; continue; }
                if (c.endOfFrame == endOfFrame && (endOfFrame || c.Ready)) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Sends OnApplicationPause to every live component, as the player does when the app is paused or resumed.</summary>
        public static void Pause(bool paused)
        {
            foreach (var c in SceneComponents()) if (c.awoken) Messages.Send(c, "OnApplicationPause", paused);
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in SceneObjects().Where(go => go.transform.parent == null && !go.keepOnLoad).ToList())
                DestroyNow(go);
            LoadedScene = name;
            if (scenes.TryGetValue(name, out var build)) build();
            else Debug.Log("scene " + name + " has no objects registered by the host");
            int index = BuildScenes.IndexOf(name);
            foreach (var c in SceneComponents()) if (c.awoken) Messages.Send(c, "OnLevelWasLoaded", index);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// A name with no registered build still tears down the current scene's objects and only
        /// logs a plain message here, unlike Unity, which logs an error for a scene missing from
        /// the build settings and keeps the current scene loaded.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

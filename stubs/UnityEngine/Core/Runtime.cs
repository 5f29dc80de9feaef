// Stand-in for the Unity engine's runtime services: Time, Random, Debug, Application, PlayerPrefs
// (kept in a file under persistentDataPath), Input (fed by the host), Screen, LayerMask, Resources
// (text assets from the Resources folder beside the program, registered prefabs, blank art) and
// the attributes and small types the scripts name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Unity keeps fixedDeltaTime as its own fixed step setting, separate from the frame time;
        /// this stub returns the last frame's deltaTime, so a fixed-step update here moves by
        /// whatever step the host last passed to Advance.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string version = "1.0.0";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isPlaying { get { return true; } }
        /// <summary>Every URL the scripts asked to open, for the host to read.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Nothing is opened: the URL is only recorded in OpenedUrls, where Unity would hand it to
        /// the system browser.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); }
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        internal static void Reset() { OpenedUrls.Clear(); platform = RuntimePlatform.Android; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }
        public static void Save()
        {
            File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
        /// <summary>
        /// Every change is written to the file at once, where Unity writes PlayerPrefs to disk only
        /// on Save or when the application quits; DeleteKey and DeleteAll below do the same.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var v) ? v : defaultValue;
        }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, Menu }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static void Reset() { queued.Clear(); down.Clear(); }
        internal static void Press(KeyCode key) { queued.Add(key); }
        /// <summary>Keys pressed before a frame are down during that frame.</summary>
        internal static void BeginFrame() { down.Clear(); down.UnionWith(queued); queued.Clear(); }
        internal static void EndFrame() { down.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that never changes, unlike Unity, which reports the real screen or
        /// window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public struct LayerMask
    {
        internal static readonly List<string> names = new List<string>();
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        /// <summary>The layer's index among the built-in layers and those the host defined, -1 if none.</summary>
        public static int NameToLayer(string layerName)
        {
            if (names.Count == 0) names.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
            return names.IndexOf(layerName);
        }
        internal static void Define(string layerName) { if (NameToLayer(layerName) < 0) names.Add(layerName); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public static class Resources
    {
        /// <summary>The grid, in pixels, that a sprite sheet is cut into.</summary>
        public const int SpriteSheetTile = 32;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FileFor(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            var asset = Engine.Asset(path);
            if (asset != null) return type.IsInstanceOfType(asset) ? asset : null;
            var file = FileFor(path);
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !file.EndsWith(".png")))
            {
                if (file == null) return null;
                var bytes = File.ReadAllBytes(file);
                return new TextAsset(File.ReadAllText(file)) { bytes = bytes, name = Path.GetFileName(path) };
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            // Unity gives null when no asset exists at the path; this stub makes a blank asset of
            // the asked type instead, so a missing sprite or texture still loads.
            return Placeholder(path, type);
        }

        /// <summary>Art is not shipped: a blank asset named after its path stands in for it.</summary>
        static Object Placeholder(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out var found)) return found;
            Object asset;
            if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(SpriteSheetTile, SpriteSheetTile), new Rect(0, 0, SpriteSheetTile, SpriteSheetTile), new Vector2(0.5f, 0.5f));
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var file = FileFor(path);
            // Unity slices a sheet as its import settings say; this stub always cuts on the fixed
            // 32-pixel grid, taking the size from the PNG header (width at bytes 16 to 19, height
            // at 20 to 23, big-endian), and drops leftover edge pixels: a 100 by 70 sheet gives 3
            // columns by 2 rows, so 6 sprites.
            if (typeof(T) == typeof(Sprite) && file != null && file.EndsWith(".png"))
                return SpriteSheet(path, file).Cast<T>().ToArray();
            var found = Engine.AssetsUnder(path).OfType<T>().ToList();
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var asset = Load(path + "/" + Path.GetFileNameWithoutExtension(f), typeof(T)) as T;
                    if (asset != null && !found.Contains(asset)) found.Add(asset);
                }
            return found.ToArray();
        }

        /// <summary>Cuts a sheet into tiles of the grid, left to right from the top row, named path_0, path_1...</summary>
        static Sprite[] SpriteSheet(string path, string file)
        {
            var key = "sheet:" + path;
            if (loaded.TryGetValue(key, out var cached)) return (Sprite[])((SheetAsset)cached).sprites.Clone();
            var header = File.ReadAllBytes(file);
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            var texture = new Texture2D(width, height);
            texture.name = Path.GetFileName(path);
            var sprites = new List<Sprite>();
            int t = SpriteSheetTile;
            for (int row = 0; row < height / t; row++)
                for (int col = 0; col < width / t; col++)
                {
                    var sprite = Sprite.Create(texture, new Rect(col * t, height - (row + 1) * t, t, t), new Vector2(0.5f, 0.5f));
                    sprite.name = texture.name + "_" + sprites.Count;
                    sprites.Add(sprite);
                }
            loaded[key] = new SheetAsset { sprites = sprites.ToArray() };
            return sprites.ToArray();
        }

        class SheetAsset : Object { public Sprite[] sprites; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
}

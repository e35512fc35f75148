// Stand-in for Unity (the engine) — plain, for this project: Application, Screen, Input,
// PlayerPrefs, Resources, JsonUtility, WWW and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        // Stand-in only: the game's start registers each level's builder here, under the level's name.
        public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("data");
        public static void LoadLevelAdditive(string name)
        {
            if (Levels.TryGetValue(name, out var build)) build();
            else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        }
        /// <summary>
        /// Unity opens the URL in the system's browser; here it is only printed to standard output.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static bool lockCursor { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Space = 32,
        KeypadMinus = 269, KeypadPlus = 270,
    }

    // Touches come from the host (PlayerLoopHost.Touches); there is no keyboard or mouse.
    public static class Input
    {
        public static Touch[] touches => PlayerLoopHost.Touches.ToArray();
        /// <summary>
        /// Both key queries always give false, unlike Unity, which reads the keyboard.
        /// </summary>
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    // Values live in <persistentDataPath>/playerprefs.json: read on first use, written by Save()
    // and when the application quits.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                try { s_Values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                return s_Values ??= new Dictionary<string, string>();
            }
        }
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        /// <summary>
        /// Unity keeps prefs in a platform-specific store; here Save writes a JSON file, and it
        /// writes nothing if no pref has been read or written since start or since ResetCache.
        /// </summary>
        public static void Save()
        {
            if (s_Values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
        }
        internal static void ResetCache() => s_Values = null;
    }

    public sealed class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text ?? ""; }
    }

    public static class Resources
    {
        /// <summary>
        /// This frees nothing; Unity unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        // Only text assets exist: <app folder>/Resources/<path>.json or .txt.
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            // Any type but TextAsset or Object gives null, whereas Unity loads every asset type
            // placed in a Resources folder.
            if (type != typeof(TextAsset) && type != typeof(Object)) return null;
            foreach (var ext in new[] { ".json", ".txt", "" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    // Fills the public (and [SerializeField]) fields of an existing object from JSON; fields that hold
    // engine objects are left as they are.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() },
            TypeInfoResolver = new System.Text.Json.Serialization.Metadata.DefaultJsonTypeInfoResolver
            {
                Modifiers = { ti => { foreach (var p in ti.Properties) if (typeof(Object).IsAssignableFrom(p.PropertyType)) { p.ShouldSerialize = (_, _) => false; p.Set = null; } } }
            },
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
        };
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var node = JsonNode.Parse(json) as JsonObject;
            if (node == null || objectToOverwrite == null) return;
            Overwrite(node, objectToOverwrite);
        }
        static void Overwrite(JsonObject node, object target)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!node.TryGetPropertyValue(f.Name, out var v) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(target, v?.Deserialize(f.FieldType, s_Options));
                }
        }
    }

    // A real HTTP GET (the shared HttpClient honours http_proxy); a plain path or file:// URL reads the file.
    public sealed class WWW
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            m_Task = Task.Run(() => Fetch(url));
        }
        async Task Fetch(string u)
        {
            try
            {
                if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using var resp = await s_Http.GetAsync(u);
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                else
                {
                    var path = u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(u).LocalPath : u;
                    m_Bytes = File.ReadAllBytes(path);
                }
            }
            catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; m_Bytes = new byte[0]; }
        }
        public bool isDone => m_Task.IsCompleted;
        void Wait() => m_Task.Wait();
        // A coroutine that yields the request gets the time it needs, as real frames would give it.
        internal bool Finish() { Wait(); return true; }
        /// <summary>
        /// This getter blocks until the fetch ends, unlike Unity's WWW, which does not wait for the
        /// download.
        /// </summary>
        public byte[] bytes { get { Wait(); return m_Bytes; } }
        public string text { get { Wait(); return Encoding.UTF8.GetString(m_Bytes); } }
        public string error { get { Wait(); return m_Error; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        // Releases the downloaded data.
        public void Dispose() { Wait(); m_Bytes = new byte[0]; }
    }

    // The Java side is absent: calls print what was asked; object results are new plain objects.
    public class AndroidJavaObject
    {
        internal readonly string m_Class;
        public AndroidJavaObject(string className, params object[] args) { m_Class = className; }
        static string Args(object[] args) => string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.m_Class : Convert.ToString(a, CultureInfo.InvariantCulture)));
        internal void Print(string member, object[] args) => Console.Out.WriteLine("android: " + m_Class + "." + member + "(" + Args(args) + ")");
        /// <summary>
        /// A result type that is not an AndroidJavaObject gives its default, such as 0 for int or
        /// null for string, where Unity would return the value from Java.
        /// </summary>
        static T Result<T>(string cls) => typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(cls) : default;
        public void Call(string methodName, params object[] args) => Print(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(m_Class); }
        public void CallStatic(string methodName, params object[] args) => Print(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(m_Class); }
        public T GetStatic<T>(string fieldName) { Print(fieldName, null); return Result<T>(m_Class); }
        public override string ToString() => m_Class;
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

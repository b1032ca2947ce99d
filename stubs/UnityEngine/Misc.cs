// Stand-in for the Unity engine: values, assets and services (Debug, PlayerPrefs, Application,
// Screen, Input, GUIUtility, Resources, JsonUtility, Animator, SceneManager), only the members that
// the project's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum KeyCode { None, Tab, V, LeftControl, RightControl }

    public class Texture : Object { }

    public sealed class Texture2D : Texture
    {
        public Texture2D(string name) { this.name = name; }
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public sealed class Canvas : Behaviour { }

    /// <summary>Keeps the state it was told to play and the triggers it was given.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] public string state = "";
        [NonSerialized] public readonly List<string> triggers = new List<string>();

        public void Play(string stateName) { state = stateName; }

        /// <summary>
        /// Unlike Unity, where a trigger only fires a transition that the controller defines, the
        /// stub also takes the trigger's name as the current state.
        /// </summary>
        public void SetTrigger(string triggerName) { triggers.Add(triggerName); state = triggerName; }
    }

    public static class Debug
    {
        public static void Log(object message) { Player.Out.WriteLine(message); }

        public static void LogError(object message) { Player.Out.WriteLine("Error: " + message); }

        /// <summary>
        /// Only the exception's type name and message are printed, with no stack trace as Unity's
        /// console shows.
        /// </summary>
        internal static void LogException(Exception e) { Player.Out.WriteLine(e.GetType().Name + ": " + e.Message); }
    }

    public static class Application
    {
        /// <summary>The Assets folder that the build copies beside the start program.</summary>
        public static string dataPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>As Unity on Linux: $XDG_CONFIG_HOME/unity3d/company/product.</summary>
        public static string persistentDataPath
        {
            get
            {
                string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(config))
                    config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                return Path.Combine(config, "unity3d", "DefaultCompany", "Tienda");
            }
        }

        public static void OpenURL(string url) { Player.Out.WriteLine("OpenURL: " + url); }

        public static void Quit() { Player.quitRequested = true; }
    }

    public static class Screen
    {
        public static bool fullScreen = true;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// Gives the same answer as GetKey in this stub, unlike Unity, where GetKeyDown is true
        /// only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain field, not tied to the system clipboard as in Unity.
        /// </summary>
        public static string systemCopyBuffer = "";
    }

    /// <summary>Settings kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Read()
        {
            var prefs = new Dictionary<string, string>();
            if (!System.IO.File.Exists(File)) return prefs;
            foreach (var line in System.IO.File.ReadAllLines(File))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) prefs[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
            return prefs;
        }

        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.WriteAllLines(File, prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }

        /// <summary>
        /// Every set rereads and rewrites the whole file, so values reach disk without Save, which
        /// does nothing here; Unity keeps them in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static string GetString(string key) => Read().TryGetValue(key, out var v) ? v : "";

        public static int GetInt(string key) => int.TryParse(GetString(key), out int v) ? v : 0;

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void DeleteKey(string key)
        {
            var prefs = Read();
            if (prefs.Remove(key)) Write(prefs);
        }

        public static void Save() { }
    }

    public static class Resources
    {
        /// <summary>A sprite named after Assets/Resources/name.png where that file exists.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only sprites are found, judged by a .png file existing; any other type gives null,
            // unlike Unity, which loads any asset type kept under Resources.
            if (typeof(T) != typeof(Sprite) || !System.IO.File.Exists(Path.Combine(Application.dataPath, "Resources", path + ".png"))) return null;
            return new Sprite(path) as T;
        }
    }

    /// <summary>JSON over the public fields of a serializable class, through Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public);

        public static string ToJson(object obj)
        {
            var json = new JObject();
            foreach (var f in Fields(obj.GetType())) json[f.Name] = f.GetValue(obj) == null ? JValue.CreateString("") : JToken.FromObject(f.GetValue(obj));
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            var parsed = JObject.Parse(json);
            foreach (var f in Fields(typeof(T)))
                if (parsed.TryGetValue(f.Name, out var token)) f.SetValue(obj, token.ToObject(f.FieldType));
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The load completes at the end of the frame; names match without regard to case.</summary>
        public static void LoadScene(string sceneName) { Player.pendingScene = sceneName; }

        public static Scene GetActiveScene() => new Scene { name = Player.activeScene };
    }
}

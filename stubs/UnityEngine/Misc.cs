// Stand-in for the Unity engine's Time, Input, KeyCode, Screen, Application, PlayerPrefs, Debug and
// JsonUtility; Time and Input read the state that Engine keeps and the host feeds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.FrameTime * Engine.timeScale;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0, value); }
        public static int frameCount => Engine.frameCount;
    }

    /// <summary>
    /// Only Escape is defined in this stub, while Unity's KeyCode names every key and mouse button.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        /// <summary>
        /// Only button 0 is ever reported in this stub, while Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 640 by 1136 in this stub, while Unity reports the current screen or
        /// window size.
        /// </summary>
        public static int width => 640;
        public static int height => 1136;
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate = -1;
        /// <summary>
        /// In this stub the address is only logged, while Unity opens it with the system's browser
        /// or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[URL] " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
            {
                string v = kv.Value.Substring(2);
                prefs[kv.Key] = kv.Value[0] == 'i' ? int.Parse(v) : kv.Value[0] == 'f' ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
            }
        }

        public static void Save()
        {
            var d = prefs.ToDictionary(kv => kv.Key, kv => (kv.Value is int ? "i:" : kv.Value is float ? "f:" : "s:")
                + Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }

        static T Get<T>(string key, T def) => prefs.TryGetValue(key, out var v) && v is T t ? t : def;
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.output.WriteLine(message);
        public static void LogWarning(object message) => Log("[Warning] " + message);
        public static void LogError(object message) => Log("[Error] " + message);

        public static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string at = e.StackTrace?.Split('\n')[0].Trim().Split(" in ")[0];
            Log("[Exception] " + e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }
    }

    // Fills the public and [SerializeField] fields, as Unity's serializer does; the types read here hold strings only.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            object obj = Activator.CreateInstance(typeof(T), true);
            JsonObject jo = JsonNode.Parse(json).AsObject();
            foreach (var f in Object.SerializedFields(typeof(T)))
                if (jo[f.Name] is JsonNode n) f.SetValue(obj, n.GetValue<string>());
            return (T)obj;
        }
    }
}

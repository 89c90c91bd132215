// Stand-in for the Unity engine's Time, Input, KeyCode, Screen, Application, PlayerPrefs, Debug and
// JsonUtility; Time and Input read the state that Engine keeps and the host feeds.
using System;
using System.Collections;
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
        public static float time => (float)(Engine.inFixed ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixed ? Engine.fixedDeltaTime : Engine.FrameTime * Engine.timeScale;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = Math.Max(0, value); }
        public static int frameCount => Engine.frameCount;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width => 640;
        public static int height => 1136;
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate = -1;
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
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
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

    // Public and [SerializeField] fields, as Unity's serializer sees them; enums as numbers.
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : ToNode(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });

        public static T FromJson<T>(string json) => (T)FromNode(JsonNode.Parse(json), typeof(T));

        static JsonNode ToNode(object v)
        {
            if (v == null || v is Object) return null;
            if (v is string s) return JsonValue.Create(s);
            if (v is Enum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is bool b) return JsonValue.Create(b);
            if (v is float fl) return JsonValue.Create(fl);
            if (v is double d) return JsonValue.Create(d);
            if (v.GetType().IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
            if (v is IList list) return new JsonArray(list.Cast<object>().Select(ToNode).ToArray());
            var o = new JsonObject();
            foreach (var f in Object.SerializedFields(v.GetType())) o[f.Name] = ToNode(f.GetValue(v));
            return o;
        }

        static object FromNode(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = n.AsArray().Select(e => FromNode(e, et)).ToArray();
                IList r = t.IsArray ? Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++) if (t.IsArray) r[i] = items[i]; else r.Add(items[i]);
                return r;
            }
            object obj = Activator.CreateInstance(t, true);
            var jo = n.AsObject();
            foreach (var f in Object.SerializedFields(t))
                if (jo.TryGetPropertyValue(f.Name, out var fn)) f.SetValue(obj, FromNode(fn, f.FieldType));
            return obj;
        }
    }
}

// Stand-in for the Unity engine's Resources and TextAsset: assets are the files under
// <AppContext.BaseDirectory>/Resources (of the kinds the data holds), found by a path with or without its extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_Bytes;
        public string text { get { return Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF'); } }
        internal TextAsset(byte[] data) { m_Bytes = data; }
    }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static (string ext, Type type)[] kinds =
        {
            (".txt", typeof(TextAsset)), (".json", typeof(TextAsset)), (".png", typeof(Texture2D)), (".png", typeof(Sprite)), (".wav", typeof(AudioClip)),
        };

        public static T Load<T>(string path) where T : Object
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var (ext, type) in kinds)
            {
                if (!typeof(T).IsAssignableFrom(type)) continue;
                // A path that already ends in the extension is also found here, while Unity's
                // Resources.Load wants the path without it.
                string file = Path.Combine(root, path.EndsWith(ext, StringComparison.OrdinalIgnoreCase) ? path : path + ext);
                if (!File.Exists(file)) continue;
                string key = file + "|" + type.Name;
                if (loaded.TryGetValue(key, out Object o) && o != null) return (T)o;
                return (T)(loaded[key] = Make(file, type));
            }
            return null;
        }

        static Object Make(string file, Type type)
        {
            byte[] data = File.ReadAllBytes(file);
            Object o;
            if (type == typeof(TextAsset)) o = new TextAsset(data);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                o = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            o.name = Path.GetFileNameWithoutExtension(file);
            return o;
        }
    }
}

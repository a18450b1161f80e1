// Stand-in for UnityEngine.Resources: assets come from Resources/<path>.json (or .txt) in the
// program's folder. A JSON with "components" or "children" is a view (prefab), built anew by each
// Instantiate; a ScriptableObject asset is its JSON's fields; .txt is a TextAsset; AudioClip and
// Sprite are blank placeholders that a name makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset)) return asset;
            asset = Read(path, type);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                cache[key] = asset;
            }
            return asset;
        }

        static Object Read(string path, Type type)
        {
            if (type == typeof(AudioClip) || type == typeof(Sprite)) return (Object)Activator.CreateInstance(type);
            string json = Path.Combine(Root, path + ".json"), txt = Path.Combine(Root, path + ".txt");
            if (type == typeof(TextAsset) || (!File.Exists(json) && File.Exists(txt) && type.IsAssignableFrom(typeof(TextAsset))))
            {
                string file = File.Exists(txt) ? txt : json;
                return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
            }
            if (!File.Exists(json)) return null;
            JsonElement root = JsonDocument.Parse(File.ReadAllText(json)).RootElement;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                ViewBuilder.SetFields(so, root, null);
                return so;
            }
            if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
            {
                GameObject prefab = new GameObject(path, false);
                prefab.view = root;
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { text = File.ReadAllText(json) } : null;
        }

        /// <summary>Assets here hold no memory worth freeing; the operation is done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        internal static void Clear()
        {
            cache.Clear();
        }
    }
}

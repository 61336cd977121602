// Stand-in for UnityEngine's Resources: text from files under Resources/, a blank asset for anything else (engine stand-in; no Unity here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes" };

        private static string Root => Engine.Options.ResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var cache = Engine.W.ResourceCache;
            if (cache.TryGetValue((path, systemTypeInstance), out var cached) && cached != null)
            {
                return cached;
            }
            // Any Object type other than TextAsset gets a new blank asset whether or not anything
            // is at the path, and an untyped Load with no text file gets a blank GameObject,
            // whereas Unity's Resources.Load returns null for a missing path.
            Object asset;
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                asset = LoadText(path);
                if (asset == null && systemTypeInstance == typeof(Object))
                {
                    asset = AssetLoader.Build(typeof(GameObject), Path.GetFileName(path), false);
                }
            }
            else if (typeof(Object).IsAssignableFrom(systemTypeInstance))
            {
                asset = AssetLoader.Build(systemTypeInstance, Path.GetFileName(path), false);
            }
            else
            {
                asset = null;
            }
            if (asset != null)
            {
                cache[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        internal static string ReadText(string path) => LoadText(path)?.text;

        private static TextAsset LoadText(string path)
        {
            foreach (var ext in TextExtensions)
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }
}

// Stand-in for UnityEngine.Resources (Unity is not here): a TextAsset from a file under
// Resources/ (name without extension), a prefab that the start registered under that path, or a
// blank placeholder for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The folder of the data files; next to the program by default.</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A prefab is built (as an asset: no scene, no messages) the first time it is loaded.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

        public static Object Load(string path)
        {
            if (prefabBuilders.TryGetValue(path, out Func<GameObject> build))
            {
                if (!prefabs.TryGetValue(path, out GameObject prefab) || prefab == null)
                {
                    prefab = BuildAsset(build);
                    prefabs[path] = prefab;
                }
                return prefab;
            }
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            if (Directory.Exists(dir))
            {
                string file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase));
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }

        /// <summary>Runs a builder with new objects kept out of every scene, as prefab assets are.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = EngineLoop.assetMode;
            EngineLoop.assetMode = true;
            try { return build(); }
            finally { EngineLoop.assetMode = was; }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }
}

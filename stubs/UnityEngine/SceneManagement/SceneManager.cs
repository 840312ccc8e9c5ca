// Stand-in for UnityEngine.SceneManagement (Unity is not here): scenes by name and build index from
// the start's registry, LoadScene and LoadSceneAsync, sceneLoaded and the active scene. A scene is
// built by its builder (the start's stand-in for the scene file) when it loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
    }

    /// <summary>The scenes the player can load: the build list in order, and scenes that only come from asset bundles.</summary>
    public static class SceneRegistry
    {
        public class Entry { public string name; public int buildIndex; public Action build; public bool loadable; }
        static readonly List<Entry> entries = new List<Entry>();

        public static void Clear() { entries.Clear(); }
        public static void Register(string name, Action build, bool inBuild)
        {
            entries.RemoveAll(e => e.name == name);
            entries.Add(new Entry { name = name, build = build, loadable = inBuild, buildIndex = inBuild ? entries.Count(e => e.buildIndex >= 0) : -1 });
        }
        internal static void MakeLoadable(string name)
        {
            foreach (Entry e in entries) if (e.name == name) e.loadable = true;
        }
        internal static void Unload(string name)
        {
            foreach (Entry e in entries) if (e.name == name && e.buildIndex < 0) e.loadable = false;
        }
        internal static Entry Find(string name)
        {
            return entries.FirstOrDefault(e => e.loadable && (e.name == name || name.EndsWith("/" + e.name + ".unity")));
        }
        internal static Entry Find(int index) { return entries.FirstOrDefault(e => e.buildIndex == index && e.loadable); }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded = delegate { };
        static readonly List<(SceneRegistry.Entry entry, LoadSceneMode mode, AsyncOperation op)> pending = new List<(SceneRegistry.Entry, LoadSceneMode, AsyncOperation)>();

        public static int sceneCount { get { return EngineLoop.loaded.Count(s => s != EngineLoop.dontDestroy); } }
        public static Scene GetActiveScene() { return new Scene(EngineLoop.active); }
        public static Scene GetSceneAt(int index) { return new Scene(EngineLoop.loaded.Where(s => s != EngineLoop.dontDestroy).ElementAt(index)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(SceneRegistry.Find(sceneName), sceneName, mode, null); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(SceneRegistry.Find(sceneBuildIndex), "#" + sceneBuildIndex, mode, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(SceneRegistry.Find(sceneBuildIndex), "#" + sceneBuildIndex, LoadSceneMode.Single, new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(SceneRegistry.Find(sceneName), sceneName, mode, new AsyncOperation()); }

        static AsyncOperation Queue(SceneRegistry.Entry entry, string asked, LoadSceneMode mode, AsyncOperation op)
        {
            if (entry == null)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pending.Add((entry, mode, op));
            return op;
        }

        internal static void Reset() { pending.Clear(); sceneLoaded = delegate { }; }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded(scene, mode); }

        /// <summary>End of frame: plain loads happen now; an async load creeps to 0.9, then activates when allowed.</summary>
        internal static void RunPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null)
                {
                    // Async progress here rises by a fixed 0.3 a frame and is capped at 0.9, so it
                    // reads 0.3, 0.6 and then 0.9, and the scene can load on the third frame at
                    // the earliest. Unity's progress instead follows the real loading work.
                    p.op.progress = Mathf.Min(0.9f, p.op.progress + 0.3f);
                    if (p.op.progress < 0.9f || !p.op.allowSceneActivation) continue;
                }
                pending.Remove(p);
                EngineLoop.LoadNow(p.entry, p.mode);
                p.op?.Finish();
            }
        }
    }
}

namespace UnityEngine
{
    internal class SceneData
    {
        public readonly string name;
        public readonly int buildIndex;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool isLoaded;
        public SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }
}

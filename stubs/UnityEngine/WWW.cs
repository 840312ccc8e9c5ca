// Stand-in for UnityEngine.WWW, Caching and AssetBundle (Unity is not here): real HTTP with
// HttpClient; a request is over in the frame it is first looked at. The setting GAME_BUNDLE_HOST (host:port) takes the place of the host in every
// address, so the bundle server the code names is reached on this machine. An asset bundle is a
// plain text file naming one scene per line; loading it makes those scenes loadable.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<byte[]> download;
        readonly string cacheFile;
        byte[] data;
        string failure;

        public WWW(string url) : this(url, null) { }

        WWW(string url, string cacheFile)
        {
            this.cacheFile = cacheFile;
            if (cacheFile != null && File.Exists(cacheFile)) { data = File.ReadAllBytes(cacheFile); return; }
            download = client.GetByteArrayAsync(Redirect(url));
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string name = Convert.ToHexString(Encoding.UTF8.GetBytes(url)) + "." + version;
            return new WWW(url, Path.Combine(Caching.folder, name));
        }

        static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("GAME_BUNDLE_HOST");
            if (string.IsNullOrEmpty(host)) return url;
            var uri = new UriBuilder(url);
            string[] parts = host.Split(':');
            uri.Host = parts[0];
            uri.Port = parts.Length > 1 ? int.Parse(parts[1]) : 80;
            return uri.Uri.ToString();
        }

        public bool isDone { get { Poll(); return data != null || failure != null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { Poll(); return failure; } }
        public string text { get { return isDone && data != null ? Encoding.UTF8.GetString(data) : ""; } }
        public AssetBundle assetBundle { get { return isDone && data != null ? new AssetBundle(text) : null; } }
        public override bool keepWaiting { get { return !isDone; } }

        // The first look at a request waits for its answer, so the frame clock, which runs faster
        // than the wall clock, sees the same frames whatever the network's speed.
        void Poll()
        {
            if (download == null || data != null || failure != null) return;
            try { download.Wait(client.Timeout); } catch (AggregateException) { }
            if (download.IsCompletedSuccessfully)
            {
                data = download.Result;
                if (cacheFile != null) { Directory.CreateDirectory(Caching.folder); File.WriteAllBytes(cacheFile, data); }
            }
            else failure = download.Exception?.GetBaseException().Message ?? "request failed";
        }

        public void Dispose() { }
    }

    public static class Caching
    {
        internal static string folder { get { return Path.Combine(Application.persistentDataPath, "cache"); } }
        public static bool ready { get { return true; } }
        public static bool ClearCache()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            return true;
        }
    }

    public class AssetBundle : Object
    {
        readonly string[] scenes;

        internal AssetBundle(string text)
        {
            scenes = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            foreach (string scene in scenes) SceneRegistry.MakeLoadable(Path.GetFileNameWithoutExtension(scene));
        }

        public string[] GetAllScenePaths() { return scenes.ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            foreach (string scene in scenes) SceneRegistry.Unload(Path.GetFileNameWithoutExtension(scene));
        }
    }
}

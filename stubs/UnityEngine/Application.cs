// Stand-in for UnityEngine.Application, Screen and QualitySettings (Unity is not here). The save
// folder comes from the setting GAME_DATA_DIR (default ./savedata); the setting GAME_OFFLINE makes
// the internet unreachable, from that many seconds after the start when it is a number.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Russian, Ukrainian, Belarusian, Unknown }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Whether plain logs are printed (errors always are); the start turns it on with GAME_LOG.</summary>
        public static bool logToConsole = Environment.GetEnvironmentVariable("GAME_LOG") != null;

        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability
        {
            get
            {
                string offline = Environment.GetEnvironmentVariable("GAME_OFFLINE");
                float from;
                bool lost = offline != null && (!float.TryParse(offline, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out from) || Time.realtimeSinceStartup >= from);
                return lost ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "savedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>Set by Quit; the start's command loop ends when it is.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; } }
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            if (w > 0 && h > 0) { width = w; height = h; }
        }
    }

    public static class QualitySettings
    {
        public static int qualityLevel { get; private set; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { qualityLevel = index; }
    }
}

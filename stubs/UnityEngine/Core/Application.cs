// Stand-in for UnityEngine.Application: the player's paths and flags. persistentDataPath is a folder that the
// environment variable UNITY_PERSISTENT_DATA_PATH may point elsewhere (tests use a temporary one).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused { get; set; } = true;
        public static bool isBatchMode => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string unityVersion => "2018.4";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GameData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        /// Asks the frame loop to stop after this frame; OnApplicationQuit and quitting are raised first.
        public static void Quit() => Quit(0);
        /// <summary>
        /// The exit code is ignored and the process is not ended here, unlike in the Unity player.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (quitRequested) return;
            if (wantsToQuit != null && !wantsToQuit()) return;
            quitRequested = true;
            foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>(true)) Messages.Invoke(mb, "OnApplicationQuit");
            quitting?.Invoke();
        }
        /// <summary>
        /// Unity opens the address with the system's handler; here it is only written to the log.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// Always true, whereas Unity returns false for a level that is not in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => true;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, PS4 = 25, XboxOne = 27, Switch = 32 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }
}

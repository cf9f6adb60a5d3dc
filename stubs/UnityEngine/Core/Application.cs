// Stand-in for UnityEngine's Application (the engine is not here): a development player on Linux.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // The environment variable that moves persistentDataPath (tests point it at a folder of their own).
        internal const string PersistentDataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        internal static bool s_quitRequested;
        internal static int s_quitExitCode;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static bool isConsolePlatform { get { return false; } }

        public static bool isMobilePlatform { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(home, ".local", "share", "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "Game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static string companyName { get; set; } = "DefaultCompany";

        public static string unityVersion { get { return "2021.3.0f1"; } }

        /// <summary>
        /// Settable and English by default. The engine's value is read-only and comes from the
        /// operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; } = true;

        /// <summary>
        /// This is a fixed value. The engine reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            Func<bool> ask = wantsToQuit;
            if (ask != null)
            {
                foreach (Func<bool> handler in ask.GetInvocationList())
                {
                    if (!handler())
                        return;
                }
            }
            s_quitRequested = true;
            s_quitExitCode = exitCode;
        }

        public static void OpenURL(string url)
        {
            // This only logs the URL. The engine hands it to the operating system to open.
            Debug.Log("Application.OpenURL: " + url);
        }

        [ThreadStatic]
        private static bool s_inLogCallback;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            if (s_inLogCallback)
                return;
            s_inLogCallback = true;
            try
            {
                LogCallback threaded = logMessageReceivedThreaded;
                if (threaded != null)
                    threaded(condition, stackTrace, type);
                LogCallback handler = logMessageReceived;
                if (handler != null)
                    handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                System.Console.Out.WriteLine("[Exception] in a log callback: " + e.GetType().Name + ": " + e.Message);
            }
            finally
            {
                s_inLogCallback = false;
            }
        }

        internal static void RaiseQuitting()
        {
            Action handler = quitting;
            if (handler != null)
                handler();
        }

        internal static void RaiseFocusChanged(bool focus)
        {
            Action<bool> handler = focusChanged;
            if (handler != null)
                handler(focus);
        }

        internal static void ResetState()
        {
            s_quitRequested = false;
            s_quitExitCode = 0;
            quitting = null;
            wantsToQuit = null;
            focusChanged = null;
        }
    }
}

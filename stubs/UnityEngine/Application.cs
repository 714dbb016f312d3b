// Stand-in for UnityEngine.Application, RuntimePlatform and NetworkReachability: paths from
// EngineLoop, the log callback, and level loads (a scene is a flat ground, its art is not there: a
// load destroys the roots not kept by DontDestroyOnLoad at the end of the frame, lays the ground,
// then OnLevelWasLoaded runs).
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogCallback;
        static bool s_Reporting;

        public static string dataPath { get { return EngineLoop.DataPath; } }
        public static string persistentDataPath { get { return EngineLoop.PersistentDataPath; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string loadedLevelName { get; internal set; } = "";

        public static void Quit() { EngineLoop.QuitRequested = true; }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

        public static void LoadLevel(string name) { EngineLoop.RequestLevel(name); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.RequestLevel(levelName); }

        internal static void Report(string condition, string stackTrace, LogType type)
        {
            if (s_LogCallback == null || s_Reporting) return;
            s_Reporting = true;
            try { s_LogCallback(condition, stackTrace, type); }
            catch (System.Exception e) { System.Console.Error.WriteLine(e); }
            finally { s_Reporting = false; }
        }

        internal static void Reset()
        {
            s_LogCallback = null;
            loadedLevelName = "";
        }
    }
}

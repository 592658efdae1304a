// Stand-in for UnityEngine's Application, Screen and SystemInfo (Unity engine): the facts of the player this program plays.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        // An Android device, as the game's Java side is (the code branches on "== Android" for its hot-update script).
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        // The game's release this client is (the server stand-in compares it with its "version").
        public static string version { get { return "1.9.0"; } }
        public static string identifier { get { return "com.sycq.game"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; } = -1;

        // The folder named by UNITY_PERSISTENT_DATA_PATH, else ./.persistent; made on first use.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), ".persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // The player would exit: the start program stops its frame loop when it sees Engine.QuitRequested.
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; } = -2;

        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SystemInfo
    {
        // A stable id for this machine (hex, like a device's).
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}

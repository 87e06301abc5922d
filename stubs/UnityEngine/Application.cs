// Stand-in for Unity's Application, Screen, PlayerPrefs, Debug and Resources, as on an Android phone.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android, with isEditor always false, whatever machine runs the program, unlike
        /// Unity, which reports the running player.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                // Unity gives the app's own data folder on the device; here it is a folder under
                // the machine's temp path, created on every read.
                string path = Path.Combine(Path.GetTempPath(), "weather3d-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Host.LoadLevel(name); }
        public static void OpenURL(string url) { Host.Device("openUrl " + url); }
        // As in Unity, the screenshot is written at the end of the frame, after its rendering.
        internal static string pendingScreenshot;
        public static void CaptureScreenshot(string filename) { pendingScreenshot = filename; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
        public static float dpi { get; internal set; } = 320f;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { string v; return strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { strings[key] = value; }
    }

    // Log is quiet; LogError prints "error: ..." as Unity's console shows it.
    public static class Debug
    {
        public static bool isDebugBuild { get; internal set; }
        public static void Log(object message) { }
        public static void LogError(object message) { Host.Out.WriteLine("error: " + message); }
    }

    // Reads Resources/<path>.* beside the program: text files as TextAsset, images as Texture2D; null when absent.
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached)) return cached;
            Object result = null;
            // Unity loads assets packed into the build; here files in a Resources folder beside
            // the program are read, and each found asset is cached, so later loads return the same
            // object.
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (Directory.Exists(dir))
            {
                foreach (string candidate in Directory.GetFiles(dir, file + ".*"))
                {
                    string ext = Path.GetExtension(candidate).ToLowerInvariant();
                    if (Path.GetFileNameWithoutExtension(candidate) != file || ext == ".meta") continue;
                    bool image = Array.IndexOf(imageExtensions, ext) >= 0;
                    Object asset = image ? (Object)LoadTexture(candidate) : new TextAsset(File.ReadAllText(candidate));
                    if (!systemTypeInstance.IsInstanceOfType(asset)) continue;
                    asset.name = file;
                    result = asset;
                    break;
                }
            }
            if (result != null) cache[key] = result;
            return result;
        }

        // Width and height from a PNG header; other images are 1 x 1.
        static Texture2D LoadTexture(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int w = 1, h = 1;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
            return new Texture2D(w, h);
        }
    }
}

// Stand-in for the device side of UnityEngine: Debug, Application, PlayerPrefs, Screen, Input, Touch,
// TouchScreenKeyboard, LayerMask and the Android bridge (which refuses: this is not an Android device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// Internal here, so game code can't call it; Unity's Debug.LogException is public.
        /// </summary>
        internal static void LogException(Exception exception) { World.exceptions++; Console.Error.WriteLine("Exception: " + exception); }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quitRequested;
        internal static string DataFolder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-standin") : dir;
            }
        }
        public static string persistentDataPath { get { return DataFolder; } }
        public static string dataPath { get { return DataFolder + "/Data"; } }
        /// <summary>
        /// Always reports a local-network connection here; Unity reports the device's actual state,
        /// which may be NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only records and prints the address here; Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Only sets a flag here; Unity closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    // Kept as JSON in prefs.json in the data folder.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.DataFolder, "prefs.json"); } }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetSingle() : p.Value.GetString();
                return prefs;
            }
        }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        /// <summary>
        /// Changes reach prefs.json only through this call here; Unity also writes them out when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
        // Stand-in only: forgets every key and empties the data folder.
        internal static void Clear()
        {
            prefs = new Dictionary<string, object>();
            DirectoryInfo dir = new DirectoryInfo(Application.DataFolder);
            if (!dir.Exists) return;
            foreach (FileInfo f in dir.GetFiles()) f.Delete();
            foreach (DirectoryInfo d in dir.GetDirectories()) d.Delete(true);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1136 by 640 here; Unity reports the real display size.
        /// </summary>
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static class Input
    {
        // The fingers on the screen now: none, unless the host presses some (EngineHost.SetTouches).
        internal static Touch[] s_Touches = new Touch[0];
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }
        /// <summary>
        /// Always false here: no mouse button is ever held.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
    }

    public enum TouchScreenKeyboardType { Default = 0 }

    public sealed class TouchScreenKeyboard
    {
        /// <summary>
        /// Always false here; Unity's mobile players report true.
        /// </summary>
        public static bool isSupported { get { return false; } }
        public string text { get; set; }
        public bool done { get; internal set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            TouchScreenKeyboard k = new TouchScreenKeyboard();
            k.text = text;
            return k;
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "GameLayer", "QuestionLayer", "DrawAreaLayer", "OtherLayer", "LineFrame" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Every call throws here; on an Android device, Unity would call into Java.
        /// </summary>
        static NotSupportedException Refuse() { return new NotSupportedException("not an Android device"); }
        public T Call<T>(string methodName, params object[] args) { throw Refuse(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw Refuse(); }
        public T GetStatic<T>(string fieldName) { throw Refuse(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}

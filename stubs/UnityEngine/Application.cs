// Stand-in for the Unity engine: Application, Time, PlayerPrefs, Screen, SystemInfo, Input, Debug and the device bridges (the player runs on a desktop, not a phone).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Spanish = 34 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
    public enum ThreadPriority { Low = 0, Normal = 2 }
    public enum KeyCode { Escape = 27 }
    public enum TouchPhase { Ended = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
        /// <summary>
        /// Unlike Unity, every one of these paths lies under StandIn.DataRoot, and reading the path
        /// creates that folder.
        /// </summary>
        static string Dir(string sub) { string d = Path.Combine(StandIn.DataRoot, sub); Directory.CreateDirectory(d); return d; }
        public static string dataPath => Dir("");
        public static string persistentDataPath => Dir("persistent");
        public static string temporaryCachePath => Dir("cache");
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Any UI language not listed here gives English, whereas Unity reports the matching
        /// language value, such as Chinese.
        /// </summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ja" => SystemLanguage.Japanese, "fr" => SystemLanguage.French, "de" => SystemLanguage.German, "it" => SystemLanguage.Italian,
            "es" => SystemLanguage.Spanish, "pt" => SystemLanguage.Portuguese, "ko" => SystemLanguage.Korean, _ => SystemLanguage.English
        };
        /// <summary>
        /// This is always reported as a local network connection, whatever the machine's real
        /// network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL and CaptureScreenshot only log here, where Unity opens the page or writes the
        /// image. Quit saves the prefs and logs but leaves the process running.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void CaptureScreenshot(string filename) => Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is drawn)");
        public static void Quit() { PlayerPrefs.Save(); Debug.Log("Application.Quit"); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static float unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This counts the seconds passed to Advance rather than wall-clock time, unlike Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        internal static int frameCount;
        public static float timeScale { get; set; } = 1f;
        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        /// <summary>
        /// The prefs live in a tab-separated text file rather than the registry or the platform's
        /// preference file. Changes reach disk only through Save or Quit.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                        prefs[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }
        public static void Save()
        {
            if (prefs == null) return;
            File.WriteAllLines(FilePath, prefs.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at a 1080×1920 portrait screen instead of reporting the real window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static int graphicsShaderLevel => 30;
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int masterTextureLimit { get; set; }
        public static float shadowDistance { get; set; } = 150f;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// There are never any touches, mouse input or key presses.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible => false;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, "", message?.ToString() ?? "Null", "");
        public static void LogWarning(object message) => Write(LogType.Warning, "Warning: ", message?.ToString() ?? "Null", "");
        public static void LogError(object message) => Write(LogType.Error, "Error: ", message?.ToString() ?? "Null", "");
        public static void LogException(Exception exception) => Write(LogType.Exception, "Exception: ", exception.GetType().FullName + ": " + exception.Message, exception.StackTrace ?? "");
        static void Write(LogType type, string prefix, string text, string stackTrace)
        {
            Console.Out.WriteLine(prefix + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Application.Raise(text, stackTrace, type);
        }
        public static void Break() => Log("Debug.Break");
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }

    public static class Profiler
    {
        /// <summary>
        /// This always returns 0, where Unity reports the object's real memory size.
        /// </summary>
        public static int GetRuntimeMemorySize(Object o) => 0;
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }

    // The Android Java bridge: there is no Java VM on the desktop, so objects only hold their class name and calls log and give the default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + className + "." + methodName + ": no Java VM here");
            return default(T);
        }
        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaClass " + className + "." + fieldName + ": no Java VM here");
            return default(T);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Stand-in for the Unity engine's runtime services and the phone they run on (Time, Debug, Application,
// PlayerPrefs, SystemInfo, AndroidJNI, Screen, Input, GUI, SceneManager, Animator, ParticleSystem, UI):
// only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum LogType { Error, Warning, Log }

    public static class Debug {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type) {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Notify(text, type);
        }
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Passes an empty stack trace to logMessageReceived, where Unity passes the stack trace of
        /// the logging call.
        /// </summary>
        internal static void Notify(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        // The app's data folder: PERSISTENT_DATA_PATH, else a folder under the user's local data.
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "garnodor-player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Both values are fixed here, where Unity reads the identifier and version from the
        /// build's player settings.
        /// </summary>
        public static string identifier { get { return "com.garnodor.game"; } }
        public static string version { get { return "1.0"; } }

        // The phone's advertising ID service: it answers with ADVERTISING_ID, or null when none is set.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) {
            string id = Environment.GetEnvironmentVariable("ADVERTISING_ID");
            if (string.IsNullOrEmpty(id)) callback(null, false, "no advertising ID");
            else callback(id, true, null);
            return true;
        }
    }

    public static class PlayerPrefs {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values {
            get {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (values == null || loadedFrom != file) {
                    loadedFrom = file;
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        static void Set(string key, string value) {
            Values[key] = value;
            File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) {
            return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0) {
            return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void DeleteAll() {
            Values.Clear();
            File.WriteAllText(loadedFrom, "");
        }
    }

    public static class SystemInfo {
        // The same at every launch on this machine.
        public static string deviceUniqueIdentifier {
            get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    // The phone's Java side: it answers android.os.Build.VERSION.SDK_INT.
    public static class AndroidJNI {
        public const int SdkLevel = 34;
        /// <summary>
        /// Any class or field name gives the same non-zero handle, and every static int field reads
        /// as SdkLevel, where JNI looks up the named class and field and returns the field's real
        /// value.
        /// </summary>
        public static IntPtr FindClass(string name) { return (IntPtr)1; }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return (IntPtr)1; }
        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) { return SdkLevel; }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1920 pixels, where Unity gives the current height of the screen.
        /// </summary>
        public static int height { get { return 1920; } }
    }

    public struct Touch {
        public Vector2 deltaPosition;
    }

    // Touches come from PlayerLoop.Drag; the mouse is not used on the phone.
    public static class Input {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    // Immediate-mode GUI: a Button is true in the frame whose click (PlayerLoop.Click) falls inside it.
    public static class GUI {
        internal static List<string> drawn = new List<string>();
        internal static Vector2? click;

        public static bool Button(Rect position, string text) {
            drawn.Add("[" + text + "]");
            return click.HasValue && position.Contains(click.Value);
        }
        public static void Label(Rect position, string text) { drawn.Add(text); }
    }

    // Animation and particles are not drawn here.
    public class Animator : Behaviour {
        public float speed = 1;
        public void SetTrigger(string name) { }
    }

    public class ParticleSystem : Component {
        public void Play() { }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        internal static int activeIndex;
        public static int sceneCountInBuildSettings { get { return PlayerLoop.scenes.Length; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = activeIndex }; }
        public static void LoadScene(int sceneBuildIndex) { PlayerLoop.LoadLater(sceneBuildIndex); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = new Color(1, 1, 1);
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic {
        public float fillAmount = 1;
    }

    public class Text : Graphic {
        public string text = "";
    }
}

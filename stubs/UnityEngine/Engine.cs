// Stand-in for the Unity engine's static services (UnityEngine: Time, Input, Application, Screen, Debug,
// Resources, PlayerPrefs, JsonUtility, Physics; UnityEngine.SceneManagement): fixed 1/60 s frames,
// input typed into the player, an Android device of 720x1280, PlayerPrefs kept in a file of the data
// folder, JsonUtility with Unity's field rules on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime = FrameTime;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            fixedDeltaTime = FrameTime;
            timeScale = 1f;
            frameCount = 0;
        }

        /// <summary>
        /// Each frame advances by a fixed 1/60 s times timeScale, unlike Unity, which measures the
        /// real length of the frame; at timeScale 0.5 each frame adds 1/120 s to time.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        None, Escape, LeftArrow, RightArrow
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Keys and mouse button 0 as the player types them; a press or release lasts one frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseDown;
        private static bool mouseUp;

        public static Vector3 mousePosition;
        /// <summary>
        /// No touches are ever reported here, unlike Unity on a touch device, which lists the
        /// current touches.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked here, so any other button reads false, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
                down.Add(key);
            else if (!pressed && held.Remove(key))
                up.Add(key);
        }

        public static void SetMouse(bool pressed)
        {
            if (pressed && !mouseHeld)
                mouseDown = true;
            else if (!pressed && mouseHeld)
                mouseUp = true;
            mouseHeld = pressed;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            mouseDown = false;
            mouseUp = false;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum RuntimePlatform
    {
        Android, IPhonePlayer
    }

    public enum ThreadPriority
    {
        Low
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static ThreadPriority backgroundLoadingPriority;
        /// <summary>
        /// Always Android here, whereas Unity reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { return Path.GetFullPath(Host.DataPath); } }

        /// <summary>
        /// Only prints the address, where Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Host.Print("[url] " + url);
        }

        /// <summary>
        /// Only prints and sets Host.QuitRequested for the player loop to act on, where Unity shuts
        /// the application down.
        /// </summary>
        public static void Quit()
        {
            Host.Print("[quit]");
            Host.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        /// <summary>
        /// A fixed 320 here, where Unity reports the density of the actual screen.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout;

        /// <summary>
        /// The fullscreen argument is ignored here, where Unity uses it to set the display mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print("[log] " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }
    }

    /// <summary>
    /// Prefab paths come from the player's prefab table; any other path is art, and gets a blank
    /// placeholder named after the path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> art = new Dictionary<string, Object>();

        /// <summary>
        /// A path with no prefab gives a blank placeholder named after the path, cached per type
        /// and path, unlike Unity, which returns null when no asset is at the path; Load&lt;T&gt;
        /// does the same for any type that is not TextAsset, GameObject or a component.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject prefab = Host.Prefab(path);
            return prefab != null ? prefab : placeholder(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
                return (T)(Object)TextAsset.Read(path);
            if (typeof(T) == typeof(GameObject))
                return (T)(Object)Host.Prefab(path);
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                GameObject prefab = Host.Prefab(path);
                return prefab == null ? null : prefab.GetComponent<T>();
            }
            return (T)placeholder(path, typeof(T));
        }

        private static Object placeholder(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (!art.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path;
                art[key] = o;
            }
            return o;
        }
    }

    /// <summary>A data file of the game under the Resources folder next to the program.</summary>
    public class TextAsset : Object
    {
        public string text;

        internal static TextAsset Read(string path)
        {
            string dir = Path.Combine(Host.ResourcesPath, Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                TextAsset t = new TextAsset();
                t.name = path;
                t.text = File.ReadAllText(file);
                return t;
            }
            return null;
        }
    }

    /// <summary>Kept in playerprefs.json in the data folder, written on Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static void SetString(string key, string value) { values[key] = value; }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// Values reach the disk only when Save is called here, whereas Unity also writes them when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// Unity's rules: public and [SerializeField] fields of [Serializable] types, no properties, no
    /// dictionaries; enums as numbers; a null string is written as "".
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return string.Empty;
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                writeObject(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            using (JsonDocument doc = JsonDocument.Parse(json))
                return (T)readValue(doc.RootElement, typeof(T), null);
        }

        private static IEnumerable<FieldInfo> fields(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                List<FieldInfo> own = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && serializable(f.FieldType))
                        own.Add(f);
                list.InsertRange(0, own);
            }
            return list;
        }

        private static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        private static void writeObject(Utf8JsonWriter w, object obj, Type type)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in fields(type))
            {
                w.WritePropertyName(f.Name);
                writeValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        private static void writeValue(Utf8JsonWriter w, object v, Type type)
        {
            if (type == typeof(string))
                w.WriteStringValue((string)v ?? string.Empty);
            else if (type == typeof(bool))
                w.WriteBooleanValue((bool)v);
            else if (type.IsEnum)
                w.WriteNumberValue(Convert.ToInt64(v));
            else if (type == typeof(float))
                w.WriteRawValue(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (type == typeof(double))
                w.WriteRawValue(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (type.IsPrimitive)
                w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IEnumerable)v)
                        writeValue(w, item, element);
                w.WriteEndArray();
            }
            else
                writeObject(w, v ?? create(type), type);
        }

        private static object create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static object readValue(JsonElement e, Type type, object existing)
        {
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (type == typeof(bool))
                return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum)
                return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (e.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(readValue(item, element, null));
                if (!type.IsArray)
                    return list;
                Array a = Array.CreateInstance(element, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object obj = existing ?? create(type);
            if (e.ValueKind == JsonValueKind.Object)
            {
                foreach (FieldInfo f in fields(type))
                {
                    JsonElement value;
                    if (e.TryGetProperty(f.Name, out value))
                        f.SetValue(obj, readValue(value, f.FieldType, null));
                }
            }
            return obj;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    /// <summary>
    /// No simulation: a ray hits the object the player last put the pointer on.
    /// </summary>
    public static class Physics
    {
        public static GameObject PointerTarget;

        /// <summary>
        /// The ray is ignored here: the hit is the pointer target if it is active and has an
        /// enabled collider, and the hit point is that object's position. Unity instead casts along
        /// the ray against every collider and reports where the ray meets the surface.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (PointerTarget == null || !PointerTarget.activeInHierarchy)
                return false;
            Collider c = PointerTarget.GetComponent<Collider>();
            if (c == null || !c.enabled)
                return false;
            hitInfo.collider = c;
            hitInfo.point = PointerTarget.transform.position;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            s.name = Host.ActiveScene;
            return s;
        }

        /// <summary>The swap happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestScene(sceneName);
        }
    }
}

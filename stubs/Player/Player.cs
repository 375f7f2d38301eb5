// Stand-in for the Unity player (the host program, not a Unity API): it owns the frame loop and turns
// the typed commands of DESIGN.md into input, pointer events, animation events and physics contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    public class Settings
    {
        public string DataFolder = "playerdata";
        public string User = "player";
        public string CloudFolder = "playercloud";
        public int Port = 7777;

        /// <summary>Command-line options win over the environment: --data, --user, --cloud, --port.</summary>
        public static Settings Read(string[] args)
        {
            Settings s = new Settings();
            s.DataFolder = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? s.DataFolder;
            s.User = Environment.GetEnvironmentVariable("PLAYER_USER") ?? s.User;
            s.CloudFolder = Environment.GetEnvironmentVariable("PLAYER_CLOUD") ?? s.CloudFolder;
            string port = Environment.GetEnvironmentVariable("PLAYER_PORT");
            if (port != null)
                s.Port = int.Parse(port, CultureInfo.InvariantCulture);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        s.DataFolder = args[i + 1];
                        break;
                    case "--user":
                        s.User = args[i + 1];
                        break;
                    case "--cloud":
                        s.CloudFolder = args[i + 1];
                        break;
                    case "--port":
                        s.Port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return s;
        }
    }

    public class Player
    {
        public const string FirstScene = "GameIntro";

        public readonly Settings Settings;

        public Player(Settings settings, TextWriter output)
        {
            Settings = settings;
            Host.Out = output;
        }

        public void Start()
        {
            Host.DataPath = Settings.DataFolder;
            Directory.CreateDirectory(Settings.DataFolder);
            Social.UserName = Settings.User;
            PlayGames.PlayGamesPlatform.CloudPath = Settings.CloudFolder;
            PlayGames.Room.Port = Settings.Port;
            // Unity seeds Random per run, so two devices draw apart; here each user draws its own, the same each run.
            int seed = 0;
            foreach (char c in Settings.User)
                seed = seed * 31 + c;
            UnityEngine.Random.InitState(seed);
            Host.SceneBuilder = Scenes.Build;
            Host.HasScene = Scenes.Has;
            Host.PrefabBuilder = Prefabs.Build;
            Host.Reset();
            Host.LoadScene(FirstScene);
        }

        /// <summary>Runs commands until "quit", Application.Quit or the end of input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while (!Host.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (!Execute(line))
                    break;
            }
        }

        /// <summary>
        /// Quitting sends the app to the background first, as a phone does (OnApplicationPause),
        /// then PlayerPrefs are written, as Unity does.
        /// </summary>
        public void Quit()
        {
            Host.ApplicationPause(true);
            PlayerPrefs.Save();
        }

        public void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameTime);
            for (int i = 0; i < frames && !Host.QuitRequested; i++)
                Host.Frame();
        }

        /// <summary>Runs one command line; false when it was "quit".</summary>
        public bool Execute(string line)
        {
            string[] a = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
                return true;
            try
            {
                switch (a[0])
                {
                    case "wait":
                        Wait(float.Parse(a[1], CultureInfo.InvariantCulture));
                        break;
                    case "click":
                        pointer(a[1], true, true);
                        break;
                    case "down":
                        pointer(a[1], true, false);
                        break;
                    case "up":
                        pointer(a[1], false, true);
                        break;
                    case "key":
                        key((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), a.Length > 2 ? a[2] : null);
                        break;
                    case "mouse":
                        mouse(a);
                        break;
                    case "send":
                        send(a[1], a[2], a.Length > 3 ? string.Join(" ", a, 3, a.Length - 3) : null);
                        break;
                    case "trigger":
                        trigger(a[1], a[2], a.Length > 3 && a[3] == "exit");
                        break;
                    case "texts":
                        texts();
                        break;
                    case "scene":
                        Host.Print(Host.ActiveScene);
                        break;
                    case "quit":
                        return false;
                    default:
                        Host.Print("[player] unknown command: " + a[0]);
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Host.Print("[player] cannot run '" + line.Trim() + "': " + e.Message);
            }
            return true;
        }

        private GameObject find(string path, bool activeOnly)
        {
            GameObject go = Host.Find(path, activeOnly);
            if (go == null)
                Host.Print("[player] no " + (activeOnly ? "active " : string.Empty) + "object " + path);
            return go;
        }

        private static PointerEventData eventData(GameObject go)
        {
            PointerEventData data = new PointerEventData();
            Camera cam = Camera.main;
            // A UI object, or any object when there is no main camera, is given the screen centre
            // as its position, while a real pointer event carries where the pointer actually is.
            if (cam != null && !(go.transform is RectTransform))
                data.position = cam.WorldToScreenPoint(go.transform.position);
            else
                data.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            data.pressPosition = data.position;
            return data;
        }

        /// <summary>
        /// As the event system does: the first object from the target up that handles the event gets
        /// it, on each of its handlers.
        /// </summary>
        private static void execute<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                // Disabled handlers still count here, so an object whose handlers are all disabled
                // ends the search with no call. Unity's ExecuteEvents skips such an object and
                // goes on to its parent.
                if (handlers.Length == 0)
                    continue;
                foreach (T h in handlers)
                {
                    if (h is Behaviour && !((Behaviour)(object)h).isActiveAndEnabled)
                        continue;
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Host.Error(e);
                    }
                }
                return;
            }
        }

        private void pointer(string path, bool down, bool up)
        {
            GameObject go = find(path, true);
            if (go == null)
                return;
            PointerEventData data = eventData(go);
            if (down)
                execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (up)
            {
                execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                if (down)
                    execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            }
            Host.Frame();
        }

        private void key(KeyCode code, string mode)
        {
            Input.SetKey(code, mode != "up");
            Host.Frame();
            if (mode == null)
            {
                Input.SetKey(code, false);
                Host.Frame();
            }
        }

        private void mouse(string[] a)
        {
            string mode = a[a.Length - 1];
            if (a.Length == 4)
            {
                Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), 0f);
            }
            else
            {
                GameObject go = find(a[1], true);
                if (go == null)
                    return;
                Physics.PointerTarget = go;
                Camera cam = Camera.main;
                if (cam != null)
                    Input.mousePosition = cam.WorldToScreenPoint(go.transform.position);
            }
            if (mode == "down" || mode == "up")
                Input.SetMouse(mode == "down");
            else if (mode != "move")
                throw new ArgumentException("mouse takes down, move or up");
            Host.Frame();
        }

        /// <summary>As SendMessage: METHOD on every component of PATH that has it.</summary>
        private void send(string path, string method, string arg)
        {
            // When no active object is found, an inactive one is used, whereas Unity's SendMessage
            // sends nothing to inactive objects.
            GameObject go = Host.Find(path, true) ?? find(path, false);
            if (go == null)
                return;
            bool found = false;
            foreach (UnityEngine.Component c in go.GetComponents<UnityEngine.Component>())
            {
                MethodInfo m = Host.FindMethod(c.GetType(), method);
                if (m == null)
                    continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1 && arg != null)
                    args[0] = ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, arg) : Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture);
                Host.Call(c, method, args);
            }
            if (!found)
                Host.Print("[player] no " + method + " on " + path);
            Host.Frame();
        }

        /// <summary>A contact: PATH's components and its parents' get OTHER's collider.</summary>
        private void trigger(string path, string otherPath, bool exit)
        {
            GameObject go = find(path, true);
            GameObject other = find(otherPath, true);
            if (go == null || other == null)
                return;
            Collider2D col2D = other.GetComponent<Collider2D>();
            // A BoxCollider is added to OTHER when it has neither kind of collider, which Unity
            // never does for a contact.
            object col = col2D != null ? (object)col2D : (other.GetComponent<Collider>() ?? other.AddComponent<BoxCollider>());
            string method = "OnTrigger" + (exit ? "Exit" : "Enter") + (col2D != null ? "2D" : string.Empty);
            // Only PATH's side of the contact gets the message, and every one of its ancestors
            // gets it. Unity sends it to the collider's and the rigidbody's objects on both sides,
            // each with the other's collider.
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (UnityEngine.Component c in t.gameObject.GetComponents<MonoBehaviour>())
                    if (((MonoBehaviour)c).isActiveAndEnabled)
                        Host.Call(c, method, col);
            Host.Frame();
        }

        private void texts()
        {
            foreach (GameObject go in Host.All())
            {
                if (!go.activeInHierarchy)
                    continue;
                UnityEngine.UI.Text t = go.GetComponent<UnityEngine.UI.Text>();
                if (t != null && t.enabled)
                    Host.Print(Host.PathOf(go.transform) + ": " + t.text);
            }
        }
    }
}

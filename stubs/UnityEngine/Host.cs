// Stand-in for the Unity player's runtime core (not a Unity API): the frame loop with its lifecycle
// messages and coroutines, object lookup, Instantiate's deep copy, Destroy, and scene swapping. The
// player program (stubs/Player) drives it and supplies the scene and prefab tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Where Debug.Log, scene changes and the platform stand-ins print.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Exceptions thrown by game code, logged and survived as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Builds the root objects of the named scene.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Whether the player's scene table holds the named scene.</summary>
        public static Predicate<string> HasScene;
        /// <summary>Builds the prefab at a Resources path, or null when the table has none.</summary>
        public static Func<string, GameObject> PrefabBuilder;
        public static string DataPath = "playerdata";
        /// <summary>The game's Resources folder: its data files, copied next to the program.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ActiveScene = string.Empty;
        public static bool QuitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool BuildingAsset;
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static string pendingScene;
        private static float fixedTime;

        public static void Print(string line)
        {
            Out.WriteLine(line);
            Out.Flush();
        }

        public static void Error(Exception e)
        {
            Errors.Add(e);
            Print("[error] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>Forgets every object and all engine state: a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            prefabs.Clear();
            Errors.Clear();
            pendingScene = null;
            ActiveScene = string.Empty;
            QuitRequested = false;
            fixedTime = 0f;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Load();
        }

        #region Scenes and assets
        public static void LoadScene(string name)
        {
            pendingScene = null;
            if (HasScene == null || !HasScene(name))
            {
                Error(new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the player's scene table."));
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentTransform == null && !go.root().keepOnLoad)
                    destroyNow(go);
            ActiveScene = name;
            Print("[scene] " + name);
            SceneBuilder(name);
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Builds an object outside the scene: a prefab, never updated nor found.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingAsset = was;
            }
        }

        internal static GameObject Prefab(string path)
        {
            GameObject p;
            if (!prefabs.TryGetValue(path, out p))
            {
                p = PrefabBuilder == null ? null : BuildAsset(() => PrefabBuilder(path));
                prefabs[path] = p;
            }
            return p;
        }
        #endregion

        #region Frame loop
        public static void Frame()
        {
            Time.Advance();
            runStarts();
            fixedTime += Time.deltaTime;
            // Only FixedUpdate runs in each step; no physics simulation follows it as it does in
            // Unity. With fixedDeltaTime left at 1/60 s and timeScale 1, each frame adds 1/60 s,
            // so this loop runs exactly once; the 1e-6 tolerance absorbs float rounding.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f && Time.deltaTime > 0f)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in live(true))
                    call(mb, "FixedUpdate");
            }
            runStarts();
            foreach (MonoBehaviour mb in live(true))
                call(mb, "Update");
            stepCoroutines();
            foreach (MonoBehaviour mb in live(true))
                call(mb, "LateUpdate");
            Input.EndFrame();
            foreach (Object o in pendingDestroy.ToArray())
                destroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null)
                LoadScene(pendingScene);
        }

        private static List<MonoBehaviour> live(bool startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && (!startedOnly || mb.started) && mb.enabledValue && mb.go.activeInHierarchy)
                    list.Add(mb);
            return list;
        }

        private static void runStarts()
        {
            foreach (MonoBehaviour mb in live(false))
            {
                if (!mb.started && !mb.destroyed && mb.enabledValue && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    call(mb, "Start");
                }
            }
        }
        #endregion

        #region Lifecycle
        public static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name as Unity does: any access level, exceptions logged.</summary>
        public static object Call(Component target, string name, params object[] args)
        {
            return call(target, name, args);
        }

        private static object call(Component target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length)
                Array.Resize(ref args, ps.Length);
            try
            {
                object result = m.Invoke(target, args);
                if (name == "Start" && result is IEnumerator)
                    StartCoroutine((MonoBehaviour)target, (IEnumerator)result, null);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Error(e.InnerException);
            }
            return null;
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.go.asset)
                return;
            behaviours.Add(mb);
            if (c.go.activeInHierarchy)
                enable(mb);
        }

        private static void enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy)
                call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.asset || go.activeInHierarchy == was)
                return;
            bool now = go.activeInHierarchy;
            List<GameObject> tree = new List<GameObject>();
            collectActive(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.destroyed)
                        continue;
                    if (now)
                    {
                        if (g.activeInHierarchy)
                            enable(mb);
                    }
                    else
                    {
                        if (mb.awoken && mb.enabledValue)
                            call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        private static void collectActive(GameObject go, List<GameObject> tree)
        {
            if (!go.activeSelfValue)
                return;
            tree.Add(go);
            foreach (Transform t in go.transform.children.ToArray())
                collectActive(t.gameObject, tree);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.go.asset || !b.go.activeInHierarchy)
                return;
            if (b.enabledValue)
                enable(mb);
            else if (mb.awoken)
                call(mb, "OnDisable");
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        private static void destroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.children.ToArray())
                    destroyNow(t.gameObject);
                foreach (Component c in go.components.ToArray())
                    destroyComponent(c);
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform)
                destroyNow(comp.go);
            else if (comp != null)
            {
                destroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else
                obj.destroyed = true;
        }

        private static void destroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                if (mb.enabledValue && mb.go.activeInHierarchy)
                    call(mb, "OnDisable");
                call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>OnApplicationPause on every live behaviour, as when the app goes to the background.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in live(false))
                call(mb, "OnApplicationPause", paused);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.go.activeInHierarchy)
            {
                Error(new InvalidOperationException("Coroutine '" + methodName + "' couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.methodName = methodName;
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            step(c);
            return c;
        }

        private static void step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Error(e);
                    more = false;
                    c.stack.Clear();
                }
                if (!more)
                {
                    if (c.stack.Count > 0)
                        c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        c.owner.coroutines.Remove(c);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.waitFor = y;
                c.resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : Time.time;
                c.resumeFrame = Time.frameCount + 1;
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over, after Update as in Unity.</summary>
        private static void stepCoroutines()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.go.activeInHierarchy)
                    continue;
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (c.done)
                        continue;
                    // Any yielded value other than a nested enumerator, a Coroutine or
                    // WaitForSeconds, null included, resumes after Update of the next frame. Unity
                    // instead resumes WaitForEndOfFrame at the end of the frame and
                    // WaitForFixedUpdate after FixedUpdate.
                    object w = c.waitFor;
                    bool ready;
                    if (w is Coroutine)
                        ready = ((Coroutine)w).done;
                    else if (w is WaitForSeconds)
                        ready = Time.time >= c.resumeTime - 1e-5f;
                    else
                        ready = Time.frameCount >= c.resumeFrame;
                    if (ready)
                        step(c);
                }
            }
        }
        #endregion

        #region Lookup
        /// <summary>
        /// An object by name, or by a path of names "parent/child" where the first name may be at any
        /// depth; with activeOnly, only objects active in the hierarchy.
        /// </summary>
        public static GameObject Find(string path, bool activeOnly)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && (!activeOnly || go.activeInHierarchy) && IsAt(go.transform, parts))
                    return go;
            return null;
        }

        /// <summary>Whether t is at the path of names "parent/child", the last name t's own.</summary>
        public static bool IsAt(Transform t, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parentTransform)
                if (t == null || t.name != names[i])
                    return false;
            return true;
        }

        public static List<GameObject> All()
        {
            return new List<GameObject>(objects);
        }

        public static string PathOf(Transform t)
        {
            return t.parentTransform == null ? t.name : PathOf(t.parentTransform) + "/" + t.name;
        }

        private static GameObject root(this GameObject go)
        {
            return go.transform.root.gameObject;
        }
        #endregion

        #region Instantiate
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = cloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            if (!copy.asset)
            {
                addBehaviours(copy);
                if (copy.activeInHierarchy)
                {
                    List<GameObject> tree = new List<GameObject>();
                    collectActive(copy, tree);
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour && !c.destroyed && g.activeInHierarchy)
                                enable((MonoBehaviour)c);
                }
            }
            return map[original];
        }

        private static void addBehaviours(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour)
                    behaviours.Add((MonoBehaviour)c);
            foreach (Transform t in go.transform.children)
                addBehaviours(t.gameObject);
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelfValue = source.activeSelfValue;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = cloneTree(child.gameObject, map);
                cc.transform.parentTransform = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies what Unity would serialize (public and [SerializeField] fields, and the stand-in's own
        /// internal state, of the types Unity serializes), pointing references into the copied hierarchy
        /// at their copies. A field of any other type keeps the copy's own initial value.
        /// </summary>
        public static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour)
                ((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!(f.IsPublic || f.IsAssembly || f.IsDefined(typeof(SerializeField), false)) || !serialized(f.FieldType))
                        continue;
                    f.SetValue(to, remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>Whether Unity serializes a field of this type.</summary>
        private static bool serialized(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == typeof(Object).Namespace)
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }

        private static object remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Array a = value as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                    n.SetValue(remap(n.GetValue(i), map), i);
                return n;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    n.Add(remap(item, map));
                return n;
            }
            if (value != null && value.GetType().IsClass && !(value is string) && serialized(value.GetType()))
            {
                // A [Serializable] class is copied by value, as Unity does.
                object n = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, n, map);
                return n;
            }
            return value;
        }
        #endregion
    }
}

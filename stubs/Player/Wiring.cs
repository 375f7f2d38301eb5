// Stand-in for what the Unity editor's scenes and prefabs hold (not a Unity API): as the scenes and
// prefabs are not written, each serialized field of a component type, GameObject, art asset or an
// array of them that is still null gets a new child object named after the field, carrying that
// component, to a small depth. Numbers and strings keep their C# defaults.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Wiring
    {
        public const int MaxDepth = 3;
        public const int ArrayLength = 10;

        private static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>Array lengths other than ArrayLength, by "Type.field".</summary>
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        /// <summary>
        /// A new scene root, kept inactive until Activate so that every field is wired before Awake.
        /// </summary>
        public static GameObject Root(string name, params Type[] components)
        {
            GameObject go = NewObject(name, components, null);
            go.SetActive(false);
            roots.Add(go);
            foreach (Type t in components)
                Fill(go.GetComponent(t), 0);
            return go;
        }

        public static void Activate()
        {
            GameObject[] list = roots.ToArray();
            roots.Clear();
            foreach (GameObject go in list)
                go.SetActive(true);
        }

        /// <summary>A prefab (built as an asset by the engine): one object, its components wired.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            GameObject go = NewObject(name, components, null);
            foreach (Type t in components)
                Fill(go.GetComponent(t), 0);
            return go;
        }

        public static bool IsUI(Type t)
        {
            return t == typeof(RectTransform) || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine.UI"));
        }

        public static GameObject NewObject(string name, Type[] components, Transform parent)
        {
            bool rect = false;
            foreach (Type t in components)
                rect |= IsUI(t) || (parent is RectTransform && t != typeof(Transform));
            GameObject go = new GameObject(name);
            if (rect)
                go.AddComponent<RectTransform>();
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    go.AddComponent(t);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Fills c's null serialized fields, then those of what it made, to MaxDepth.</summary>
        public static void Fill(UnityEngine.Component c, int depth)
        {
            if (c == null || depth >= MaxDepth)
                return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(UnityEngine.Component) && !engine(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(HideInInspector), false) || f.IsNotSerialized || f.IsInitOnly)
                        continue;
                    if (f.GetValue(c) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray && wired(ft.GetElementType()))
                    {
                        int n;
                        if (!ArrayLengths.TryGetValue(t.Name + "." + f.Name, out n))
                            n = ArrayLength;
                        Array a = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++)
                            a.SetValue(make(c, ft.GetElementType(), f.Name + i, depth), i);
                        f.SetValue(c, a);
                    }
                    else if (wired(ft))
                    {
                        f.SetValue(c, make(c, ft, f.Name, depth));
                    }
                }
            }
        }

        /// <summary>The engine stand-in's own components keep their fields as they are.</summary>
        private static bool engine(Type t)
        {
            return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("Spine"));
        }

        private static bool wired(Type t)
        {
            return typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(UnityEngine.Object);
        }

        private static object make(UnityEngine.Component owner, Type t, string name, int depth)
        {
            if (t == typeof(GameObject))
                return NewObject(name, new Type[0], owner.transform);
            if (!typeof(UnityEngine.Component).IsAssignableFrom(t))
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            GameObject go = NewObject(name, new Type[] { t }, owner.transform);
            UnityEngine.Component made = go.GetComponent(t);
            Fill(made, depth + 1);
            return made;
        }
    }
}

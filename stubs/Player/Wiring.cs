// Stand-in for what the Unity editor's scenes and prefabs hold (not a Unity API): as the scenes and
// prefabs are not written, each serialized field of a component type, GameObject, art asset or an
// array of them that is still null gets a new child object named after the field, carrying that
// component, to a small depth; a list starts empty. Numbers and strings keep their C# defaults.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Wiring
    {
        public const int MaxDepth = 4;
        public const int ArrayLength = 10;

        private static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Components that a wired object of a type carries besides it, as its prefab would: the
        /// ones its code looks up on its own object.
        /// </summary>
        public static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>
        {
            { typeof(BoxAniManager), new Type[] { typeof(Animator) } },
            { typeof(SelvaTec.Component.GoldManager), new Type[] { typeof(UnityEngine.UI.Image) } },
            { typeof(SelvaTec.Component.RoadScroller), new Type[] { typeof(SpriteRenderer) } },
            { typeof(SelvaTec.Game.CarManager), new Type[] { typeof(Rigidbody) } },
            { typeof(SelvaTec.Game.UI.Popup.MiniBoxButton), new Type[] { typeof(RectTransform) } },
            { typeof(SelvaTec.MultiPlay.UI.StageTitleManager), new Type[] { typeof(UnityEngine.UI.Image) } },
            { typeof(SelvaTec.Shop.UI.ShopLightCoverManager), new Type[] { typeof(Animator), typeof(UnityEngine.UI.Image) } },
            { typeof(SelvaTec.Stage.UI.StageItem), new Type[] { typeof(UnityEngine.UI.Image) } },
        };

        /// <summary>Array lengths other than ArrayLength, by "Type.field".</summary>
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        /// <summary>
        /// A new scene root, kept inactive until Activate: the scene sets what it wires itself,
        /// then Fill wires the rest, all before any Awake.
        /// </summary>
        public static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return addComponents(go, components);
        }

        /// <summary>The scene roots not yet activated.</summary>
        public static GameObject[] Roots { get { return roots.ToArray(); } }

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
            Fill(go);
            return go;
        }

        /// <summary>Fills the null serialized fields of every component of the object.</summary>
        public static GameObject Fill(GameObject go)
        {
            foreach (UnityEngine.Component c in go.GetComponents<UnityEngine.Component>())
                Fill(c, 0);
            return go;
        }

        /// <summary>Moves wired objects under a panel, as the editor's hierarchy would hold them.</summary>
        public static void Under(GameObject parent, params UnityEngine.Object[] items)
        {
            foreach (UnityEngine.Object o in items)
            {
                Transform t = o is GameObject ? ((GameObject)o).transform : ((UnityEngine.Component)o).transform;
                t.SetParent(parent.transform, false);
            }
        }

        /// <summary>Every component of type T on the object and below it.</summary>
        public static List<T> All<T>(GameObject go) where T : UnityEngine.Component
        {
            List<T> found = new List<T>(go.GetComponents<T>());
            foreach (Transform t in go.transform)
                found.AddRange(All<T>(t.gameObject));
            return found;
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
            if (parent != null)
                go.transform.SetParent(parent, false);
            return addComponents(go, components);
        }

        private static GameObject addComponents(GameObject go, Type[] components)
        {
            foreach (Type t in components)
            {
                Type[] companions;
                if (Companions.TryGetValue(t, out companions))
                    addComponents(go, companions);
                go.AddComponent(t);
            }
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
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(HideInInspector), false) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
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
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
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

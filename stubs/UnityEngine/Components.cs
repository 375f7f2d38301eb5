// Stand-in for the Unity engine's built-in components and assets (UnityEngine: Camera, Animator,
// AudioSource, AudioClip, Sprite, Texture2D, Renderer, SpriteRenderer, ParticleSystem, Collider,
// Collider2D, Rigidbody, Canvas; UnityEngine.Events.UnityEvent). State only: nothing is drawn, heard
// or simulated. Animator and the player's "send" command stand in for animation clips and their events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking down +z, as the game's 2D scenes use it.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;
        internal float aspectValue = -1f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects.ToArray())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public float aspect
        {
            get { return aspectValue > 0f ? aspectValue : (float)Screen.width / Screen.height; }
            set { aspectValue = value; }
        }

        private float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 d = new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
            return transform.position + transform.rotation * d;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(d.x / unitsPerPixel + Screen.width / 2f, d.y / unitsPerPixel + Screen.height / 2f, d.z);
        }

        /// <summary>
        /// The ray starts on the camera's own plane, where Unity's starts on the near clipping
        /// plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
        }
    }

    /// <summary>Records what the game asks of it; the player's "send" delivers animation events.</summary>
    public class Animator : Behaviour
    {
        internal string state = string.Empty;
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();

        public string CurrentState { get { return state; } }
        public object Parameter(string name) { object v; return parameters.TryGetValue(name, out v) ? v : null; }

        /// <summary>
        /// Only the state name is kept: nothing plays or advances, and no transition reads the
        /// parameters.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// The trigger stays true, where Unity clears it once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        internal bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = true; }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored; Unity cuts the sprite from that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.name = texture == null ? "Sprite" : texture.name;
            return s;
        }
    }

    public class Material : Object
    {
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
    }

    public class Renderer : Component
    {
        internal bool enabledValue = true;
        public Material sharedMaterial = new Material();
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

        /// <summary>
        /// Centred on the position with the lossy scale as its size, where Unity measures the drawn
        /// mesh or sprite in world space.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        internal bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        /// <summary>
        /// Does nothing, as no particles exist here to remove.
        /// </summary>
        public void Clear() { }
    }

    public class Collider : Component
    {
        internal bool enabledValue = true;
        public bool isTrigger;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// The calls the inspector binds (serialized, so Instantiate points them at the copies) come
    /// before the listeners added at run time.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
            public int argument;
        }

        [SerializeField]
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>What the editor stores when a method of the target is bound, with its fixed argument if it takes one.</summary>
        public void AddPersistentCall(Component target, string methodName, int argument = 0)
        {
            PersistentCall c = new PersistentCall();
            c.target = target;
            c.methodName = methodName;
            c.argument = argument;
            persistentCalls.Add(c);
        }

        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall c in persistentCalls.ToArray())
                if (c.target != null)
                    Host.Call((Component)c.target, c.methodName, c.argument);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (UnityAction a in listeners.ToArray())
                a();
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The download: the stand-in reaches no network; only a local file (a path or a file:// URL)
    /// loads, anything else ends with an error.
    /// </summary>
    public class WWW : System.IDisposable
    {
        public readonly string error;
        public readonly Texture2D texture;

        public WWW(string url)
        {
            string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                texture = new Texture2D();
                texture.name = path;
            }
            else
                error = "cannot load '" + url + "': the stand-in reaches no network";
        }

        /// <summary>Nothing native is held here to release.</summary>
        public void Dispose()
        {
        }
    }
}

// Stand-in for the Unity engine: only what the game's scripts, the example and the tests call.
// Plain, but doing the real work; Host is the engine's own part, which Unity gives no public name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a GameObject with its components, each copy woken by Awake.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(source.activeSelf);
            // Only the world position is carried over, onto a copy with no parent; the rotation is
            // not copied, whereas Unity copies it too.
            copy.transform.localPosition = source.transform.position;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone makes a shallow copy, so a field that points at one of the
                // original's own components still points at the original, whereas Unity points
                // such references at the copy's own components.
                copy.components.Add(c.CopyTo(copy));
            }
            foreach (MonoBehaviour mb in copy.components.OfType<MonoBehaviour>())
            {
                // Awake is sent even when the copy is inactive, whereas Unity holds Awake back
                // until the copy is activated.
                mb.Send("Awake");
            }
            return copy;
        }
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be destroyed here; a component throws on the cast, whereas
            // Unity removes just that component.
            Host.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }
        /// <summary>
        /// False when it or any of its parents is inactive.
        /// </summary>
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            // Only the flag changes: no OnEnable or OnDisable is sent, as Unity would send.
            activeSelf = value;
        }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            (c as MonoBehaviour)?.Send("Awake");
            return c;
        }
        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
        internal Component CopyTo(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal void Send(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
        /// <summary>
        /// Calls the named method after the given seconds.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }
        /// <summary>
        /// Runs to the first yield now, then one step a frame after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Yielded values are ignored, so WaitForSeconds or any other yield instruction waits a
            // single frame, unlike Unity. The routine also keeps stepping while its GameObject is
            // inactive, whereas Unity stops coroutines on deactivation.
            if (routine.MoveNext()) Host.routines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 euler;
        public Vector3 localPosition;
        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }
        public Vector3 position
        {
            // The parent's rotation and scale are ignored: a child's world position is the
            // parent's plus its local offset, so children do not swing round with a spinning
            // parent as they do in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        /// <summary>
        /// Kept in 0..360, as Unity returns it.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }
        static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        /// <summary>
        /// The shortest turn from current to target, in -180..180 degrees.
        /// </summary>
        public static float DeltaAngle(float current, float target) { return ((target - current) % 360f + 540f) % 360f - 180f; }
        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// The upper bound is excluded.
        /// </summary>
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path)
        {
            return assets.GetValueOrDefault(path);
        }
        /// <summary>
        /// The host's part: holds an asset under its path; an asset is not in the scene.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            Host.objects.Remove(asset as GameObject);
        }
    }

    public class SpriteRenderer : Behaviour { }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed;
        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
            Debug.Log("sound: " + clip.name);
        }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>
    /// Orthographic, looking along +z; a screen point is its offset from the camera in world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x, position.y, 0f), new Vector3(0f, 0f, 1f));
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled box of an active object whose front face the ray crosses within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            // Only BoxColliders are tested, as axis-aligned boxes; Unity's Raycast also finds
            // other collider types and follows rotation.
            foreach (GameObject go in Host.objects.Where(o => o.activeInHierarchy))
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !box.enabled) continue;
                Vector3 c = go.transform.position;
                float distance = (c.z - box.size.z / 2f - ray.origin.z) / ray.direction.z;
                Vector3 p = ray.origin + new Vector3(ray.direction.x * distance, ray.direction.y * distance, 0f);
                if (distance >= 0f && distance <= nearest && Math.Abs(p.x - c.x) <= box.size.x / 2f && Math.Abs(p.y - c.y) <= box.size.y / 2f)
                {
                    nearest = distance;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class Input
    {
        internal static bool buttonDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
    }

    /// <summary>
    /// Answered by the platform that Social.Active holds; without one, sign-in and reports fail.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active != null ? Active.localUser : new NoUser(); } }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else callback(false);
        }
        public static void ShowLeaderboardUI()
        {
            Active?.ShowLeaderboardUI();
        }
        class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { callback(false); }
        }
    }

    /// <summary>
    /// The engine's part: runs frames and presses the mouse button.
    /// </summary>
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();

        /// <summary>
        /// Presses the mouse button at a screen point for the next frame.
        /// </summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.buttonDown = true;
        }
        /// <summary>
        /// One frame: Start once, then Update, then coroutine steps, then due Invokes, then removals.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour mb in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!mb.enabled) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
                mb.Send("Update");
            }
            foreach (var r in routines.ToList())
            {
                if (!r.routine.MoveNext()) routines.Remove(r);
            }
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                call.owner.Send(call.method);
            }
            objects.RemoveAll(o => destroyed.Any(d => IsInside(o.transform, d)));
            routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
            invokes.RemoveAll(i => !objects.Contains(i.owner.gameObject));
            destroyed.Clear();
            Input.buttonDown = false;
        }
        static bool IsInside(Transform t, GameObject go)
        {
            return t != null && (t.gameObject == go || IsInside(t.parent, go));
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

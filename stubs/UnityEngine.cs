// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): only the
// members that the game's scripts, the example host and the tests call. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;

        /// <summary>
        /// Only game objects are copied. The copy joins the scene, under parent if one is given,
        /// and Awake runs on its scripts.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object {
            // Only a GameObject can be passed here; a component throws InvalidCastException in
            // this stub, while Unity copies the component's whole object and returns the matching
            // component of the copy.
            GameObject copy = ((GameObject)(Object)original).Copy(parent ?? Engine.Scene.transform);
            copy.name = original.name + "(Clone)";
            Engine.Awake(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// The object is detached from the scene at once here, while Unity destroys it after the
        /// current Update loop. A component passed here throws a cast exception, while Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj) {
            ((GameObject)obj).transform.Attach(null);
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        GameObject() { }

        /// <summary>A new object joins the scene as a root, as in Unity.</summary>
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            if (Engine.Scene != null)
                transform.Attach(Engine.Scene.transform);
        }

        /// <summary>Active here and in every parent, and in the scene rather than a prefab.</summary>
        internal bool Live => activeSelf && (transform.up == null ? this == Engine.Scene : transform.up.gameObject.Live);

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts, and Awake on first activation.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>path is a hierarchy path from a root, through active objects only.</summary>
        public static GameObject Find(string path) {
            // Each part must match from a root downward, so a bare name finds only a root object
            // here, while Unity finds an active object of that name anywhere in the hierarchy.
            Transform found = Engine.Scene.transform;
            foreach (string part in path.Split('/')) {
                found = found.children.FirstOrDefault(c => c.gameObject.activeSelf && c.gameObject.name == part);
                if (found == null)
                    return null;
            }
            return found.gameObject;
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.Live(Engine.Scene).Where(g => g.tag == tag).ToArray();
        }

        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject { name = name, tag = tag, activeSelf = activeSelf };
            foreach (Component component in components)
                component.Copy(copy);
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.Attach(parent);
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component Copy(GameObject owner) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            owner.components.Add(copy);
            return copy;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal List<Routine> routines = new List<Routine>();
        internal bool awoken, started;

        /// <summary>The routine runs at once up to its first yield, then resumes after Update.</summary>
        public void StartCoroutine(IEnumerator routine) {
            Routine started = new Routine { steps = routine };
            routines.Add(started);
            started.Step(this);
        }

        public void StopAllCoroutines() { routines.Clear(); }

        internal override Component Copy(GameObject owner) {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.routines = new List<Routine>();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    class Routine {
        internal IEnumerator steps;
        double wake;
        bool realtime;

        internal bool Ready => (realtime ? Time.realtime : Time.time) >= wake;

        internal void Step(MonoBehaviour owner) {
            if (!steps.MoveNext()) {
                owner.routines.Remove(this);
                return;
            }
            WaitForSeconds wait = steps.Current as WaitForSeconds;
            realtime = wait == null;
            wake = wait != null ? Time.time + wait.seconds
                : Time.realtime + ((steps.Current as WaitForSecondsRealtime)?.seconds ?? 0);
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Positions ignore the parents' rotation and scale: the scene rotates and scales no parent.</summary>
    public class Transform : Component {
        public Vector3 localPosition, localEulerAngles, localScale = Vector3.one;
        internal Transform up;
        internal List<Transform> children = new List<Transform>();

        public Transform parent {
            get { return up == Engine.Scene.transform ? null : up; }
            // The local position is kept, so the world position moves with the new parent; Unity's
            // parent setter keeps the world position instead.
            set { Attach(value ?? Engine.Scene.transform); }
        }

        public Vector3 position {
            get { return up == null ? localPosition : up.position + localPosition; }
            set { localPosition = up == null ? value : value - up.position; }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) { return children[index]; }

        public void SetSiblingIndex(int index) {
            up.children.Remove(this);
            up.children.Insert(index, this);
        }

        internal void Attach(Transform newParent) {
            up?.children.Remove(this);
            up = newParent;
            up?.children.Add(this);
        }

        internal override Component Copy(GameObject owner) {
            Transform copy = (Transform)base.Copy(owner);
            copy.up = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour {
        public float orthographicSize = 5, aspect = 16f / 9;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        internal bool Sees(Vector3 point) {
            Vector3 centre = transform.position;
            return Math.Abs(point.x - centre.x) <= orthographicSize * aspect && Math.Abs(point.y - centre.y) <= orthographicSize;
        }
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;

        /// <summary>True while the object's position lies inside the main camera's view.</summary>
        public bool isVisible => Camera.main.Sees(transform.position);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Sprite : Object { }

    public class AudioClip : Object {
        public float length = 1;
    }

    /// <summary>What would be heard is printed as one line.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop;
        bool playing;
        double startedAt;

        public bool isPlaying => playing && (loop || Time.realtime < startedAt + clip.length);

        public void Play() {
            playing = true;
            startedAt = Time.realtime;
            Console.WriteLine("sound: " + clip.name + (AudioListener.volume == 0 ? " (muted)" : ""));
        }

        public void Stop() {
            if (isPlaying)
                Console.WriteLine("sound stopped: " + clip.name);
            playing = false;
        }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }

        public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxStep) {
            Vector3 way = to - from;
            float length = (float)Math.Sqrt(way.x * way.x + way.y * way.y + way.z * way.z);
            return length <= maxStep ? to : from + way * (maxStep / length);
        }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Time {
        public static float timeScale = 1, deltaTime, fixedDeltaTime = 0.02f;
        internal static double time, realtime;
    }

    /// <summary>The host sets the pointer: held down or not, and where.</summary>
    public static class Input {
        public static bool held;
        public static Vector3 mousePosition;
        internal static bool wasHeld;

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && wasHeld && !held; }
    }

    public static class Screen {
        public static int width = 1920, height = 1080;
    }

    /// <summary>The setting RANDOM_SEED, when given, makes the rolls repeat from run to run.</summary>
    public static class Random {
        static System.Random rolls = Environment.GetEnvironmentVariable("RANDOM_SEED") is string seed
            ? new System.Random(int.Parse(seed)) : new System.Random();

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) { return rolls.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max is never returned here, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rolls.NextDouble() * (max - min); }
    }

    /// <summary>The host adds each asset under its path; a game object added here is a prefab, outside the scene.</summary>
    public static class Resources {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset) {
            assets[path] = asset;
            (asset as GameObject)?.transform.Attach(null);
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }

        public static Object Load(string path, Type type) {
            Object asset = Load(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>
    /// Kept in a file, read and written whole at each call, so that progress survives a restart. The
    /// setting PLAYERPREFS names the file; PlayerPrefs.txt in the working folder otherwise.
    /// </summary>
    public static class PlayerPrefs {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

        static Dictionary<string, int> Read() {
            return !File.Exists(FilePath) ? new Dictionary<string, int>()
                : File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
        }

        public static int GetInt(string key, int defaultValue) { return Read().TryGetValue(key, out int value) ? value : defaultValue; }

        public static void SetInt(string key, int value) {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application {
        public static string identifier;

        public static void OpenURL(string url) { Console.WriteLine("open: " + url); }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Text : Graphic {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : Behaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        public EventSystem() { current = this; }
    }
}

// Stand-in for the Unity engine (UnityEngine), which cannot run here. Not the engine: a plain stand-in that lets
// the game's scripts run in a console. It holds the loaded level as a tree of GameObjects, sends Unity's messages
// by name, runs coroutines, InvokeRepeating and a small box physics on scaled time, and keeps PlayerPrefs in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    }

    public class Object
    {
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Removes the object with its children at the end of the frame.</summary>
        public static void Destroy(GameObject obj) { Engine.doomed.Add(obj); }

        /// <summary>A deep copy of the object's tree with its components, named "name(Clone)", in the level.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Unlike Unity, whose Instantiate runs Awake on the copy's active behaviours before
            // returning, this stub leaves Awake and Start to the next frame's wake pass.
            GameObject copy = Copy(original);
            copy.name = original.name + "(Clone)";
            Engine.roots.Add(copy);
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            var copy = (GameObject)original.MemberwiseClone();
            copy.components = new List<Component>();
            foreach (Component c in original.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                // Array fields are copied per copy.
                foreach (FieldInfo f in clone.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only arrays are cloned here, so a List field stays shared by the original
                    // and its copy, unlike Unity, which gives the copy its own serialized lists.
                    if (f.GetValue(clone) is Array array) f.SetValue(clone, array.Clone());
                }
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            foreach (Transform child in original.transform)
            {
                Transform childCopy = Copy(child.gameObject).transform;
                childCopy.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>A new object joins the loaded level.</summary>
        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool inLevel)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inLevel) Engine.roots.Add(this);
        }

        /// <summary>For the start: an object held outside the level, as a prefab is; only its copies live.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }

        public bool activeSelf { get { return active; } }
        public void SetActive(bool value) { active = value; }
        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, unlike Unity, which calls it during AddComponent on an
            // active object; this stub waits for the next frame's wake pass.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>(components.OfType<T>());
            // Inactive children are walked too, unlike Unity, whose GetComponentsInChildren<T>()
            // skips inactive objects by default.
            foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Only local positions are added, unlike Unity, which also applies each parent's rotation
        /// and scale.
        /// </summary>
        public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The localPosition is kept as it is, unlike Unity, whose parent setter keeps the
                // world position and changes localPosition to match.
                if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null) value.children.Add(this); else Engine.roots.Add(gameObject);
            }
        }

        public List<Transform>.Enumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// A coroutine that yields null here can step again later in the same frame when started
        /// during Update, unlike Unity, which resumes it in the next frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Routine { owner = this, steps = routine }); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.routines.Add(new Routine { owner = this, method = methodName, at = Engine.clock + time, rate = repeatRate });
        }

        public static void print(object message) { Console.WriteLine(message); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A named blank placeholder for the game's art.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>The speaker's stand-in: Play writes a line naming the sound when it can be heard.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void Play() { if (volume > 0) Console.WriteLine("♪ " + name); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>For the start: the key is down in the next frame.</summary>
        public static void Press(KeyCode key) { down.Add(key); }
    }

    /// <summary>Kept in a file in the working directory, so that they last between runs as on a phone.</summary>
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                return prefs ??= File.Exists(path)
                    ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
        }

        public static int GetInt(string key) { return int.TryParse(GetString(key), out int value) ? value : 0; }
        public static string GetString(string key) { return Prefs.TryGetValue(key, out string value) ? value : ""; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        /// <summary>
        /// The file is rewritten on every set, unlike Unity, which writes PlayerPrefs on Save or
        /// when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        static void Save() { File.WriteAllLines(path, Prefs.Select(p => p.Key + "\t" + p.Value)); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Registered by the start, in build order.</summary>
        public static (string name, Action build)[] levels;
        public static int loadedLevel;
        /// <summary>Set by Quit: the start's loop ends.</summary>
        public static bool quit;

        public static void LoadLevel(string name) { LoadLevel(Array.FindIndex(levels, l => l.name == name)); }
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
        public static void Quit() { quit = true; }

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>Runs one frame of the given length in seconds, for the start's loop and the tests.</summary>
        public static void RunFrame(float seconds) { Engine.Frame(seconds); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static int seed { set { generator = new System.Random(value); } }
        /// <summary>The maximum is left out.</summary>
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Gives the processor architecture, unlike Unity, where deviceModel names the device's
        /// model.
        /// </summary>
        public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
    }

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public string method;
        public double at;
        public float rate;
    }

    /// <summary>The frame loop: messages, coroutines and invokes, physics, and the end of the frame.</summary>
    static class Engine
    {
        const float Eps = 0.01f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static double clock;
        internal static int pendingLevel = -1;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The active objects of the level, parents first.</summary>
        internal static List<GameObject> Live()
        {
            var live = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Walk(root, live);
            return live;
        }

        static void Walk(GameObject go, List<GameObject> live)
        {
            if (!go.activeSelf) return;
            live.Add(go);
            foreach (Transform child in go.transform) Walk(child.gameObject, live);
        }

        internal static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            foreach (MonoBehaviour b in Wake().Where(b => b.enabled && b.gameObject.activeInHierarchy))
            {
                Send(b, "Update");
                // OnGUI is sent once a frame here, unlike Unity, which can call it several times a
                // frame, once for each GUI event.
                Send(b, "OnGUI");
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (clock < r.at - 1e-6) continue;
                else if (r.steps == null)
                {
                    r.at += r.rate;
                    Send(r.owner, r.method);
                }
                else
                {
                    routines.Remove(r);
                    Resume(r);
                }
            }
            // Physics steps once a frame here, after Update, on that frame's scaled time, unlike
            // Unity, which steps on a fixed timestep before Update.
            if (Time.deltaTime > 0) Physics(Time.deltaTime);
            Input.down.Clear();
            foreach (GameObject go in doomed)
            {
                // The reference stays non-null after removal, unlike Unity, where a destroyed
                // object compares equal to null.
                go.SetActive(false);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else roots.Remove(go);
            }
            doomed.Clear();
            if (pendingLevel >= 0)
            {
                roots.Clear();
                routines.Clear();
                contacts.Clear();
                Application.loadedLevel = pendingLevel;
                pendingLevel = -1;
                Application.levels[Application.loadedLevel].build();
                Wake();
            }
        }

        /// <summary>Awake for the newly active behaviours, then Start for the enabled ones not yet started.</summary>
        static List<MonoBehaviour> Wake()
        {
            List<MonoBehaviour> behaviours = Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            return behaviours;
        }

        /// <summary>Runs a coroutine to its next yield and schedules the rest.</summary>
        internal static void Resume(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return;
            }
            r.at = clock + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(r);
        }

        /// <summary>Calls the message's method by name, whatever its access; an exception is written, as Unity logs it.</summary>
        static void Send(MonoBehaviour b, string message, object argument = null)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void SendAll(GameObject go, string message, object argument)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Send(b, message, argument);
        }

        static float Top(BoxCollider2D c) { return c.transform.position.y + c.size.y / 2; }
        static float Bottom(BoxCollider2D c) { return c.transform.position.y - c.size.y / 2; }

        static void Physics(float dt)
        {
            List<GameObject> live = Live();
            List<BoxCollider2D> colliders = live.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            foreach (Rigidbody2D body in live.Select(g => g.rigidbody2D).Where(b => b != null && !b.isKinematic))
            {
                // Falls with gravity and moves by its velocity; a solid box falling onto a solid collider of an
                // object without a body stands on its top.
                body.velocity.y -= 9.81f * body.gravityScale * dt;
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                float bottom = box == null ? 0 : Bottom(box);
                body.transform.localPosition = body.transform.localPosition + new Vector3(body.velocity.x, body.velocity.y) * dt;
                if (box == null || box.isTrigger || body.velocity.y > 0) continue;
                foreach (BoxCollider2D ground in colliders)
                {
                    if (ground.isTrigger || ground.GetComponent<Rigidbody2D>() != null) continue;
                    if (Math.Abs(ground.transform.position.x - box.transform.position.x) < (ground.size.x + box.size.x) / 2
                        && bottom >= Top(ground) - Eps && Bottom(box) < Top(ground))
                    {
                        body.transform.localPosition.y += Top(ground) - Bottom(box);
                        body.velocity.y = 0;
                    }
                }
            }
            // Boxes that touch or overlap, one of them on an object with a body: a new contact is an enter,
            // a lasting solid one a stay.
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.gameObject.rigidbody2D == null && b.gameObject.rigidbody2D == null)) continue;
                    Vector3 d = a.transform.position - b.transform.position;
                    if (Math.Abs(d.x) > (a.size.x + b.size.x) / 2 + Eps || Math.Abs(d.y) > (a.size.y + b.size.y) / 2 + Eps) continue;
                    touching.Add((a, b));
                    bool isNew = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Triggers get only OnTriggerEnter2D here, and collisions get no exit
                        // message, unlike Unity, which also sends OnTriggerStay2D, OnTriggerExit2D
                        // and OnCollisionExit2D.
                        if (!isNew) continue;
                        SendAll(a.gameObject, "OnTriggerEnter2D", b);
                        SendAll(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        string message = isNew ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                        SendAll(a.gameObject, message, new Collision2D { gameObject = b.gameObject });
                        SendAll(b.gameObject, message, new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            contacts = touching;
        }
    }
}

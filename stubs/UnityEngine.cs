// Stand-in for the game engine (UnityEngine): objects, components, time, saved settings, input
// and a frame loop that a console host drives. It is not the engine; it holds only what the
// scripts in src/ call, plus Engine, the host's handle on the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in Engine.Objects)
            {
                if (!o.activeInHierarchy) continue;
                if (o is T t) return t;
                foreach (var c in o.components)
                {
                    if (c is T found) return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Awake waits for the next Frame or Open and no OnEnable is
        /// sent, whereas Unity runs them inside SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not sent until the loop's next Wake, whereas Unity runs Awake inside
            // AddComponent on an active object.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        /// <summary>
        /// Every later step runs one frame after the last, whatever the routine yielded, whereas
        /// Unity honours yielded waits such as WaitForSeconds.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine, Engine.frameCount));
            }
            return new Coroutine();
        }

        public static void print(object message) => Debug.Log(message);
    }

    // Positions are kept in world space; a parent only groups its children.
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation;

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Keeps the Euler angles it was made from.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    // A box of the given size centred on its object's position.
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 <= size.x + other.size.x
                && Math.Abs(a.y - b.y) * 2 <= size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2 <= size.z + other.size.z;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool mute;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class GUITexture : Behaviour { }

    public class Sprite : Object { }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent never adds the required component, as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    // Scaled time: a frame lasts 0.02 s times timeScale.
    public static class Time
    {
        public static float time, deltaTime;
        public static float timeScale = 1;
    }

    // Saved settings: kept in memory, and in a plain text file once the host opens one.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static IEnumerable<KeyValuePair<string, object>> All => values;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();

        // Lines of key, type letter and value, separated by tabs.
        public static void Open(string path)
        {
            file = path;
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var part = line.Split('\t', 3);
                values[part[0]] = part[1] == "i" ? int.Parse(part[2], CultureInfo.InvariantCulture)
                    : part[1] == "f" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
            }
        }

        public static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s")
                + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    /// <summary>
    /// Only two keys exist, and their numbers differ from Unity's, where Escape is 27.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed value, whereas Unity reads the version from the player settings.
        /// </summary>
        public static string version = "1.0";
        public static bool quitRequested;
        /// <summary>
        /// Only a flag is set for the host to read, whereas Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
        /// <summary>
        /// The address is printed, not opened in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Social
    {
        public static SocialPlatforms.LocalUser localUser = new SocialPlatforms.LocalUser();
        public static readonly List<string> reported = new List<string>();
        public static int achievementsShown;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (localUser.authenticated) reported.Add(achievementID);
            callback(localUser.authenticated);
        }

        public static void ShowAchievementsUI() => achievementsShown++;
    }

    // The host's handle on the loop. Scenes are registered by name with the code that builds them;
    // a frame wakes newly active behaviours, starts new ones, updates, runs due Invokes and
    // coroutines, sends trigger contacts, then switches scene if one is pending.
    public static class Engine
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<string> pendingButtons = new HashSet<string>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static HashSet<string> buttonsDown = new HashSet<string>();
        internal static string activeScene, pendingScene;
        internal static AsyncOperation loading;
        internal static int frameCount;

        public static IReadOnlyList<GameObject> Objects => objects;

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.Exists(s => s.name == name)) scenes.Add((name, build));
        }

        internal static string SceneName(int buildIndex) => scenes[buildIndex].name;

        // Destroys every object of the open scene with its Invokes and coroutines, builds the
        // named one and wakes its active behaviours.
        public static void Open(string name)
        {
            foreach (var o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            contacts.Clear();
            pendingScene = null;
            loading = null;
            activeScene = name;
            scenes.Find(s => s.name == name).build();
            Wake();
        }

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);
        public static void PressButton(string name) => pendingButtons.Add(name);
        public static bool ButtonDown(string name) => buttonsDown.Contains(name);

        public static void Frame()
        {
            frameCount++;
            (keysUp, pendingKeys) = (pendingKeys, keysUp);
            (buttonsDown, pendingButtons) = (pendingButtons, buttonsDown);
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Wake();
            foreach (var b in Behaviours())
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Behaviours())
            {
                if (Live(b) && b.started) Send(b, "Update");
            }
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.target.destroyed) Send(call.target, call.method);
            }
            foreach (var co in coroutines.Where(c => c.frame < frameCount).ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext()) coroutines.Remove(co);
            }
            Triggers();
            keysUp.Clear();
            buttonsDown.Clear();
            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                    return;
                }
                var done = loading;
                Open(pendingScene);
                done.progress = 1;
                done.isDone = true;
            }
            else if (pendingScene != null)
            {
                Open(pendingScene);
            }
        }

        internal static void Load(string name, AsyncOperation operation)
        {
            pendingScene = name;
            loading = operation;
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Wake()
        {
            foreach (var b in Behaviours())
            {
                if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        // Colliders whose object or a parent has a Rigidbody enter the trigger colliders they come
        // to overlap; both objects' behaviours get OnTriggerEnter with the other collider.
        static void Triggers()
        {
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in live.Where(c => c.isTrigger))
            {
                // Only a Rigidbody on the other collider's object or its parents counts, whereas
                // in Unity a Rigidbody on the trigger's side also produces the event.
                foreach (var body in live.Where(c => c != trigger && HasBody(c.transform) && c.Overlaps(trigger)))
                {
                    if (now.Add((trigger, body)) && !contacts.Contains((trigger, body)))
                    {
                        trigger.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnTriggerEnter", body));
                        body.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnTriggerEnter", trigger));
                    }
                }
            }
            contacts = now;
        }

        static bool HasBody(Transform t) => t != null && (t.GetComponent<Rigidbody>() != null || HasBody(t.parent));

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                method = messages[key] = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // The platform's sign-in service: nobody is signed in, so Authenticate answers false. Only a
    // test's own call to SignInForTest signs a player in.
    public class LocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; } = "";

        public void Authenticate(Action<bool> callback) => callback(authenticated);

        public void SignInForTest(string name)
        {
            authenticated = true;
            userName = name;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // One scene is open at a time; a load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.SceneName(sceneBuildIndex));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            Engine.Load(sceneName, operation);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        /// <summary>
        /// Every index gives the active scene, whereas Unity throws for an invalid index.
        /// </summary>
        public static Scene GetSceneAt(int index) => GetActiveScene();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }
}

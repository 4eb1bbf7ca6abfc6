// Stand-in for the Unity player loop: the host-facing Engine class (scenes, assets, frames), Time, Application, Debug, Resources and SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine
{
    /// <summary>
    /// What the host (the player or a test) calls; Unity has no such class.
    /// </summary>
    public static class Engine
    {
        public static string[] layers = NewLayers();

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static string pendingScene;
        static bool building;
        internal static string activeScene = "";
        internal static int frameCount;
        internal static double time;

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        static string[] NewLayers()
        {
            var names = new string[32];
            names[0] = "Default";
            names[5] = "UI";
            return names;
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void AddAsset(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            assets[path] = asset;
        }

        public static void Start(string sceneName)
        {
            Application.isPlaying = true;
            RequestLoad(sceneName);
            LoadPendingScene();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                MarkDestroyed(go);
            }
            sceneObjects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            assets.Clear();
            scenes.Clear();
            contacts.Clear();
            pendingScene = null;
            building = false;
            activeScene = "";
            frameCount = 0;
            time = 0;
            layers = NewLayers();
            Time.timeScale = 1f;
            Time.deltaTime = 0;
            Time.unscaledDeltaTime = 0;
            Application.isPlaying = false;
            Input.mousePosition = Vector3.zero;
            Cursor.visible = true;
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s of unscaled time, whereas Unity measures the real
            // frame time.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            time += Time.deltaTime;

            if (Time.deltaTime > 0)
            {
                foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>(true))
                {
                    // FixedUpdate runs once per frame with the frame's deltaTime, not on Unity's
                    // fixed timestep, which can run it several times or not at all in a frame.
                    Call(mb, "FixedUpdate");
                }
                PhysicsStep();
            }

            RunStarts();
            foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>(true))
            {
                Call(mb, "Update");
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (!c.done && c.lastFrame != frameCount && Time.time >= c.resumeAt)
                {
                    Guard(c.Step);
                }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (Time.time >= i.at)
                {
                    invokes.Remove(i);
                    if (i.owner)
                    {
                        Call(i.owner, i.method);
                    }
                }
            }

            foreach (Animator a in Behaviours<Animator>(false))
            {
                Guard(a.Step);
            }
            foreach (AudioSource a in Behaviours<AudioSource>(false))
            {
                a.Step();
            }
            foreach (PlayableDirector d in Behaviours<PlayableDirector>(false))
            {
                Guard(d.Step);
            }

            foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>(true))
            {
                Call(mb, "LateUpdate");
            }

            foreach (Object o in pendingDestroy.ToArray())
            {
                DestroyNow(o);
            }
            pendingDestroy.Clear();
            LoadPendingScene();
        }

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.transform.root.gameObject.m_Persistent)
                {
                    DestroyNow(go);
                }
            }
            activeScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go && go.activeInHierarchy)
                {
                    WakeOne(go);
                }
            }
        }

        /// <summary>
        /// Calls Awake on the not yet woken MonoBehaviours of an active scene object and its children.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (building || !go.m_InScene || !go.activeInHierarchy)
            {
                return;
            }
            WakeOne(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        static void WakeOne(GameObject go)
        {
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.m_Awoken && go.activeInHierarchy)
                {
                    // Waking sends only Awake; Unity sends OnEnable right after it.
                    mb.m_Awoken = true;
                    Call(mb, "Awake");
                }
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>(false))
                {
                    if (mb.m_Awoken && !mb.m_Started)
                    {
                        mb.m_Started = true;
                        any = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        /// <summary>
        /// Enabled behaviours on active scene objects, in creation order.
        /// </summary>
        internal static List<T> Behaviours<T>(bool startedOnly) where T : Behaviour
        {
            var found = new List<T>();
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is T b && b && b.enabled && (!startedOnly || ((b as MonoBehaviour)?.m_Started ?? true)))
                    {
                        found.Add(b);
                    }
                }
            }
            return found;
        }

        static void PhysicsStep()
        {
            Collider2D[] colliders = Behaviours<Collider2D>(false).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    // Any two overlapping colliders interact here; Unity needs a Rigidbody2D on at
                    // least one of them.
                    if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.Overlaps(b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool enter = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (enter)
                        {
                            SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                            SendMessage(b.gameObject, "OnTriggerEnter2D", a);
                        }
                        SendMessage(a.gameObject, "OnTriggerStay2D", b);
                        SendMessage(b.gameObject, "OnTriggerStay2D", a);
                    }
                    else
                    {
                        if (enter)
                        {
                            SendMessage(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                            SendMessage(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                        }
                        SendMessage(a.gameObject, "OnCollisionStay2D", new Collision2D(b));
                        SendMessage(b.gameObject, "OnCollisionStay2D", new Collision2D(a));
                    }
                }
            }
            // Pairs that stopped overlapping are dropped without any OnTriggerExit2D or
            // OnCollisionExit2D, which Unity sends.
            contacts = now;
        }

        /// <summary>
        /// Sends a message to every enabled MonoBehaviour on the object, with the argument when given.
        /// </summary>
        internal static void SendMessage(GameObject go, string message, object argument = null)
        {
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                // Disabled behaviours get nothing here; Unity also delivers SendMessage and
                // physics callbacks to disabled components.
                if (mb && mb.enabled && mb.m_Awoken)
                {
                    if (argument == null)
                    {
                        Call(mb, message);
                    }
                    else
                    {
                        Call(mb, message, argument);
                    }
                }
            }
        }

        /// <summary>
        /// Calls a message by name at any access level; the most derived declaration wins.
        /// </summary>
        internal static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = mb.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Destroying sends no OnDisable or OnDestroy message, which Unity would send.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                o.m_Destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            sceneObjects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.assets.TryGetValue(path, out Object asset) ? asset as T : null;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Only assets under path as a folder are found; a path naming one asset gives an empty
            // array, whereas Unity returns that asset.
            return Engine.assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity's CreateInstance also calls Awake and OnEnable on the
        /// new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Linear between keys, clamped to the first and last.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    // Keys are joined by straight lines, whereas Unity interpolates with each
                    // key's tangents.
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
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
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

        /// <summary>
        /// Only the name is filled in; Unity's Scene also offers buildIndex, path and isLoaded.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds the namespace open; the game names it but uses nothing from it.
    /// </summary>
    internal static class EventsNamespace
    {
    }
}

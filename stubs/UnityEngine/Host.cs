// A plain stand-in for the Unity engine's player loop, scene loading, input, time and log. Host is
// for the host alone (player/ and tests/): it registers scenes and prefabs, feeds a frame's input and
// steps one frame at a fixed 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        class Routine { public MonoBehaviour owner; public IEnumerator it; public double wake; }

        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static Action<string> SceneLoaded;
        public static bool Quitted { get; internal set; }
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<string> presses = new List<string>();
        static string pending;
        static AsyncOperation pendingOperation;
        static double now;

        /// <summary>Scenes in build order; the builder makes the scene's objects and sets their fields.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static string SceneName(int buildIndex) => scenes[buildIndex].name;

        /// <summary>Takes an object out of the scene: a template for Instantiate that never wakes.</summary>
        public static GameObject Template(GameObject root)
        {
            foreach (var o in Tree(root)) Objects.Remove(o);
            return root;
        }

        public static void Prefab(string path, GameObject root) => prefabs[path] = Template(root);

        /// <summary>Clears the world and opens the named scene, or build index 0.</summary>
        public static void Start(string scene = null)
        {
            foreach (var o in Objects.ToList()) Kill(o);
            Objects.Clear();
            doomed.Clear();
            routines.Clear();
            presses.Clear();
            Input.touchList.Clear();
            Input.keys.Clear();
            Quitted = false;
            now = 0;
            pendingOperation = null;
            pending = scene ?? SceneName(0);
            LoadPending();
        }

        /// <summary>A touch for the next frame: Began adds a finger, Moved and Ended move the first.</summary>
        public static void Touch(TouchPhase phase, float x, float y)
        {
            var touch = new Touch { phase = phase, position = new Vector2(x, y) };
            if (phase == TouchPhase.Began || Input.touchList.Count == 0) Input.touchList.Add(touch);
            else Input.touchList[0] = touch;
        }

        public static void Key(KeyCode key) => Input.keys.Add(key);

        /// <summary>A UI click for the next frame on the active, interactable button of that name.</summary>
        public static void Press(string name) => presses.Add(name);

        public static void Frame()
        {
            now += Time.deltaTime;
            foreach (var name in presses) Click(name);
            presses.Clear();
            var waiting = routines.ToList();
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours().Where(b => b.started)) Call(b, "Update");
            foreach (var r in waiting.Where(routines.Contains))
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || now >= r.wake && !Step(r)) routines.Remove(r);
            foreach (var o in Objects) foreach (var a in o.GetComponents<AudioSource>()) a.Advance(Time.deltaTime);

            foreach (var g in doomed) Kill(g);
            doomed.Clear();
            Objects.RemoveAll(o => o.destroyed);
            if (pending != null && pendingOperation != null && pendingOperation.progress < 0.9f) pendingOperation.progress = 0.9f;
            else LoadPending();

            Input.keys.Clear();
            Input.touchList.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < Input.touchList.Count; i++) Input.touchList[i] = new Touch { phase = TouchPhase.Stationary, position = Input.touchList[i].position };
        }

        internal static void Request(string scene, AsyncOperation operation)
        {
            pending = scene;
            pendingOperation = operation;
        }

        // A scene loaded while one is being built (CameraResolution's bounce) follows at once.
        static void LoadPending()
        {
            while (pending != null)
            {
                string name = pending;
                var operation = pendingOperation;
                pending = null;
                foreach (var o in Objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Kill(o);
                Objects.RemoveAll(o => o.destroyed);
                Application.loadedLevelName = name;
                int first = Objects.Count;
                scenes.First(s => s.name == name).build();
                SceneLoaded?.Invoke(name);
                foreach (var o in Objects.Skip(first).ToList()) Awake(o);
                if (operation != null)
                {
                    operation.isDone = true;
                    operation.progress = 1f;
                }
            }
        }

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        static void Kill(GameObject g)
        {
            g.transform.parentTransform?.children.Remove(g.transform);
            foreach (var o in Tree(g))
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
            }
        }

        static List<MonoBehaviour> Behaviours() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void Awake(GameObject o)
        {
            foreach (var b in o.GetComponents<MonoBehaviour>())
                if (!b.awoken && o.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
                methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m;
        }

        // An exception in a script is logged and the loop goes on, as Unity's console does.
        static void Call(MonoBehaviour b, string name)
        {
            try { Method(b.GetType(), name)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            if (Step(r)) routines.Add(r);
        }

        internal static void StopAll(MonoBehaviour owner) => routines.RemoveAll(r => r.owner == owner);

        static bool Step(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return false;
            }
            r.wake = r.it.Current is WaitForSeconds w ? now + w.seconds - 1e-6 : 0;
            return true;
        }

        static void Click(string name)
        {
            var button = Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.enabled && b.interactable && Reachable(b.transform));
            try { button?.onClick.Invoke(); }
            catch (Exception e) { Debug.Log(e); }
        }

        // A hidden canvas or a disabled raycaster above a button takes no clicks.
        static bool Reachable(Transform t)
        {
            for (; t != null; t = t.parent)
                if (t.GetComponent<Canvas>()?.enabled == false || t.GetComponent<GraphicRaycaster>()?.enabled == false) return false;
            return true;
        }

        internal static T Wake<T>(GameObject clone) where T : Object
        {
            foreach (var o in Tree(clone).ToList()) Awake(o);
            return (T)(Object)clone;
        }

        /// <summary>Copies the hierarchy, fields and all; references inside it point at the copy.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Copy(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var v = f.GetValue(c);
                            f.SetValue(pair.Value, v is Events.UnityEvent e ? e.Remap(map) : v != null && map.TryGetValue(v, out var m) ? m : v);
                        }
            clone.transform.parentTransform = parent;
            parent?.children.Add(clone.transform);
            return clone;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            var g = new GameObject(o.name) { layer = o.layer, active = o.active };
            map[o] = g;
            foreach (var c in o.components)
                map[c] = c.GetType() == typeof(Transform) ? g.transform : g.AddComponent((Component)Activator.CreateInstance(c.GetType()));
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localAngle = o.transform.localAngle;
            g.transform.localScale = o.transform.localScale;
            foreach (var child in o.transform.children)
            {
                var k = Copy(child.gameObject, map).transform;
                k.parentTransform = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) => Host.Request(name, null);
        public static void LoadLevel(int index) => LoadLevel(Host.SceneName(index));

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var operation = new AsyncOperation();
            Host.Request(name, operation);
            return operation;
        }

        /// <summary>
        /// This only sets Host.Quitted, which ends the player's command loop. Unity's
        /// Application.Quit closes the player.
        /// </summary>
        public static void Quit() => Host.Quitted = true;
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this has no allowSceneActivation or completed event. Progress
    /// goes to 0.9 at the end of the frame that asked for the load, and the load finishes on the
    /// next frame.
    /// </summary>
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();

        // A touch that begins counts as mouse button 0 going down, as on a phone.
        public static bool GetMouseButtonDown(int button) => button == 0 && touchList.Exists(t => t.phase == TouchPhase.Began);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    /// <summary>
    /// Only phase and position are kept, unlike Unity's Touch, which also carries fingerId,
    /// deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only Escape exists here, with Unity's value of 27, so any other key name fails to parse.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    /// <summary>The host sets the size in pixels.</summary>
    public static class Screen
    {
        /// <summary>
        /// These are writable fields, 1280 by 720 unless the host sets them. In Unity, Screen.width
        /// and height are read-only and follow the window.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s every frame, so game time is exact and repeatable. Unity's deltaTime is
        /// the measured time since the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        /// <summary>
        /// This equals deltaTime, where Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// This writes to standard output, where Unity writes to its console and the player log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }
}

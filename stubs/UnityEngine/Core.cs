// Stand-in for the Unity engine (not Unity, and not a renderer): scene objects, their lifecycle
// messages, coroutines, animation events and a simulated clock, as far as the game's scripts and the
// example host use them. Engine is the host's part: it builds nothing, it runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed Object compares equal to null and converts to false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only GameObjects can be cloned here: passing a component fails at this cast, whereas
            // Unity clones the component's object and returns the copy's component.
            GameObject source = (GameObject)(Object)original;
            GameObject copy = source.Clone(parent);
            copy.name = source.name + "(Clone)";
            if (worldPositionStays) copy.transform.position = source.transform.position;
            if (Engine.playing && copy.activeInHierarchy) Engine.Activate(copy, true);
            return (T)(Object)copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored, so destroying a component leaves it in place;
            // Unity removes it.
            if (obj is GameObject go) Engine.doomed.Add(go);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (Engine.playing && was != activeInHierarchy) Engine.Activate(this, !was);
        }

        // The host adds components while it builds the scene, before Engine.Play.
        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        // Reaches private methods too, as Unity's does.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in components.ToList()) received |= Engine.Call(c, methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Unlike Unity's, it finds inactive objects too, so the host can press any button by name.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Where(c => !(c is Transform))) copy.Attach(c.Copy());
            for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Clone(copy.transform);
            copy.transform.SetParent(parent);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, enabled, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component Copy()
        {
            // A shallow copy: the clone's reference fields point at the same objects as the
            // original's, even ones inside the cloned hierarchy, which Unity would point at their
            // clones.
            Component copy = (Component)MemberwiseClone();
            copy.awoken = copy.enabled = copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        // Runs to the first yield at once.
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time => Engine.now;
        /// <summary>
        /// Simulated time, the same as Time.time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => Engine.now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Engine
    {
        public const float frameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<(float due, MonoBehaviour owner, IEnumerator routine)> routines = new List<(float, MonoBehaviour, IEnumerator)>();
        static readonly List<(float due, Animator animator, string message)> events = new List<(float, Animator, string)>();
        static int frames;
        internal static bool playing;

        public static IReadOnlyList<GameObject> Objects => objects;
        internal static float now => frames * frameTime;
        // Set by Application.Quit: the host stops its run.
        public static bool quit { get; internal set; }

        // A clean engine for a new scene: no objects, the clock at 0, the saved prefs read again.
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); events.Clear();
            frames = 0; playing = false; quit = false;
            Random.Reset(); Input.Reset(); PlayerPrefs.Reload();
        }

        // Starts the scene the host has built: Awake and OnEnable for everything active.
        public static void Play()
        {
            playing = true;
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && go.activeSelf) Activate(go, true);
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--) Frame();
        }

        static void Frame()
        {
            frames++;
            // FixedUpdate runs exactly once per frame here; in Unity it runs on its own fixed
            // step, zero or more times a frame.
            Tick("FixedUpdate");
            Tick("Update");
            foreach (var r in routines.Where(r => r.due <= now + 0.0001f).ToList())
            {
                routines.Remove(r);
                if (r.owner && r.owner.gameObject.activeInHierarchy) Step(r.owner, r.routine);
            }
            foreach (var e in events.Where(e => e.due <= now + 0.0001f).ToList())
            {
                events.Remove(e);
                if (e.animator && e.animator.gameObject.activeInHierarchy) e.animator.gameObject.SendMessage(e.message);
            }
            foreach (GameObject go in doomed.ToList()) Kill(go);
            doomed.Clear();
            Input.EndFrame();
        }

        static void Tick(string method)
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b || !b.gameObject.activeInHierarchy) continue;
                if (!b.started) { b.started = true; Call(b, "Start"); }
                Call(b, method);
            }
        }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active && !b.enabled && go.activeInHierarchy)
                {
                    if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    b.enabled = true;
                    Call(b, "OnEnable");
                }
                else if (!active && b.enabled)
                {
                    b.enabled = false;
                    Call(b, "OnDisable");
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
                if (go.transform.GetChild(i).gameObject.activeSelf) Activate(go.transform.GetChild(i).gameObject, active);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            // Sends OnDisable but no OnDestroy, which Unity sends to the scripts of destroyed
            // objects that had been active.
            Activate(go, false);
            go.transform.SetParent(null);
            Forget(go);
        }

        static void Forget(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            for (int i = 0; i < go.transform.childCount; i++) Forget(go.transform.GetChild(i).gameObject);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            float wait = routine.Current is WaitForSeconds w ? w.seconds : frameTime;
            routines.Add((now + wait, owner, routine));
        }

        internal static void Schedule(Animator animator, float length, string message) => events.Add((now + length, animator, message));

        // Calls a parameterless method by name; an exception is printed and the frame goes on.
        internal static bool Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return false;
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }
    }
}

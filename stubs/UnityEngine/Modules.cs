// Stand-in for the Unity engine's modules that the game's scripts call: transform, input, physics,
// cameras, animators, audio, resources, player prefs and the application. Output goes to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// Stored per object and never combined with a parent's, so forward ignores any parent's
        /// rotation; in Unity, rotation is the world rotation.
        /// </summary>
        public Quaternion rotation;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // World position: the parent's plus the local one (no parent rotation or scale).
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        // Positive x pitches down, positive y turns right.
        public Vector3 forward
        {
            get
            {
                double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
            }
        }

        public void SetParent(Transform newParent)
        {
            // Keeps localPosition, so the world position moves with the new parent. Unity's
            // SetParent by default keeps the world position and changes the local one.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public enum KeyCode { Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    // The host sets the input for the coming frame; what lasts one frame is cleared after it.
    public static class Input
    {
        static readonly List<Touch> fingers = new List<Touch>();
        static bool mouseUp, escape;

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => fingers.Count;
        public static Touch[] touches => fingers.ToArray();
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;

        public static void ReleaseMouse(Vector3 at)
        {
            mousePosition = at;
            mouseUp = true;
        }

        public static void PressEscape() => escape = true;

        public static int TouchDown(Vector2 at)
        {
            int id = 0;
            while (fingers.Any(f => f.fingerId == id)) id++;
            fingers.Add(new Touch { fingerId = id, position = at, phase = TouchPhase.Began });
            return id;
        }

        public static void TouchMove(int fingerId, Vector2 delta) =>
            Change(fingerId, t => { t.position = t.position + delta; t.deltaPosition = delta; t.phase = TouchPhase.Moved; return t; });

        public static void TouchUp(int fingerId) => Change(fingerId, t => { t.phase = TouchPhase.Ended; return t; });

        static void Change(int fingerId, Func<Touch, Touch> change)
        {
            int i = fingers.FindIndex(f => f.fingerId == fingerId);
            if (i < 0) throw new ArgumentException("no finger " + fingerId);
            fingers[i] = change(fingers[i]);
        }

        internal static void EndFrame()
        {
            mouseUp = escape = false;
            fingers.RemoveAll(f => f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled);
            for (int i = 0; i < fingers.Count; i++)
                fingers[i] = new Touch { fingerId = fingers[i].fingerId, position = fingers[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            fingers.Clear();
            mouseUp = escape = false;
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first camera on any active object, in creation order; Unity returns an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            // Always orthographic and ignores rotation. At the default size of 5 one pixel is 10 /
            // 720 units, and the screen centre (640, 360) maps to the camera's own x and y.
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((point.x - Screen.width / 2f) * unit, (point.y - Screen.height / 2f) * unit, point.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class MeshCollider : Collider
    {
        public Vector3 size;
        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;

        /// <summary>
        /// Starts at zero size and tests strictly inside, so a new box holds no points; Unity gives
        /// a new box a nonzero size.
        /// </summary>
        public bool OverlapPoint(Vector2 point) =>
            Math.Abs(point.x - transform.position.x) < size.x / 2 && Math.Abs(point.y - transform.position.y) < size.y / 2;
    }

    public static class Physics
    {
        // The nearest hit of the ray on the bounds of the active colliders.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            // Tests each collider's axis-aligned bounds, which for MeshCollider come from its size
            // field, not from a mesh.
            foreach (Collider c in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
            {
                if (c.bounds.IntersectRay(ray, out float distance) && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    // The scene says which parameter value plays which clip; its events reach the object by
    // SendMessage a clip length later.
    public class Animator : Component
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string parameter, object value, float length, string[] events)> clips = new List<(string, object, float, string[])>();

        public void AddClip(string parameter, object value, float length, params string[] events) => clips.Add((parameter, value, length, events));

        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetInteger(string name, int value) => Set(name, value);
        public void SetBool(string name, bool value) => Set(name, value);
        /// <summary>
        /// The trigger stays true once set; Unity clears a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => Set(name, true);
        public override string ToString() => string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));

        void Set(string name, object value)
        {
            parameters[name] = value;
            foreach (var clip in clips.Where(c => c.parameter == name && c.value.Equals(value)))
                foreach (string e in clip.events) Engine.Schedule(this, clip.length, e);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) => Debug.Log(name + " plays " + (clip ? clip.name : "nothing"));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Bounds bounds => new Bounds(transform.position, sprite ? sprite.bounds.size : Vector3.zero);
    }

    // Resources/<path> beside the built assembly: .json or .txt text, .png sprites (100 pixels a
    // unit), .wav clips.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".json")) return new TextAsset { name = name, text = File.ReadAllText(file + ".json") };
            if (File.Exists(file + ".txt")) return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".wav")) return new AudioClip { name = name };
            if (!File.Exists(file + ".png")) return null;
            byte[] png = File.ReadAllBytes(file + ".png");
            int width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            int height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(width / 100f, height / 100f, 0)) };
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = Load(path);
            return systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    // Kept in a file under Application.persistentDataPath, so they outlive the program.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> prefs;

        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, int> all => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => all.ContainsKey(key);
        public static int GetInt(string key) => all.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => all[key] = value;
        /// <summary>
        /// Only this call writes the file; Unity also saves preferences when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));

        internal static void Reload() => prefs = null;
    }

    public static class Application
    {
        static readonly byte[] blankPng =
        {
            137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0, 144, 119, 83, 222,
            0, 0, 0, 12, 73, 68, 65, 84, 120, 218, 99, 96, 96, 96, 0, 0, 0, 4, 0, 1, 200, 234, 235, 249, 0, 0, 0, 0, 73, 69, 78, 68, 174, 66, 96, 130
        };

        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName;

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        public static void Quit()
        {
            // Only sets a flag: the calling code keeps running and the host stops before its next
            // command, whereas a Unity player shuts down.
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }

        // Writes a blank image: there is no renderer.
        public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), blankPng);
    }
}

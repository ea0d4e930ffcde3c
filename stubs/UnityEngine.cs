// Plain stand-in of the Unity engine API (UnityEngine, UnityEngine.Events, UnityEngine.EventSystems) for building and testing without the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // False for null and for destroyed objects.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        // Marks obj destroyed. A GameObject takes its components and children with it and
        // leaves its parent; a component (other than the Transform) leaves its GameObject.
        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, whereas Unity destroys the object only after
            // the current Update loop, so there it still tests true until then.
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                if (c is not Transform) c.go?.components.Remove(c);
            }
            else if (obj is not null) obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var ch in go.transform.children) MarkDestroyed(ch.gameObject);
        }

        // Clones a GameObject hierarchy (or the GameObject of a component, returning the matching
        // component) under parent. Component fields are copied memberwise; references to objects
        // inside the original hierarchy are pointed at their clones, and each UnityEvent field
        // gets a fresh event with no listeners.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is Component oc)
            {
                var cgo = Instantiate(oc.gameObject, parent);
                return (T)(Object)cgo.components[oc.gameObject.components.IndexOf(oc)];
            }
            if (original is not GameObject root) return (T)original.MemberwiseClone();

            var map = new Dictionary<Object, Object>();
            Collect(root, map);
            foreach (var clone in map.Values) Remap(clone, map);
            foreach (var pair in map)
            {
                if (pair.Key is GameObject g)
                    ((GameObject)pair.Value).components = g.components.ConvertAll(c => (Component)map[c]);
                else if (pair.Key is Transform t)
                    ((Transform)pair.Value).children = t.children.ConvertAll(c => (Transform)map[c]);
            }
            var r = (GameObject)map[root];
            r.transform.parentT = null;
            r.transform.SetParent(parent);
            return (T)(Object)r;
        }

        static void Collect(GameObject go, Dictionary<Object, Object> map)
        {
            map[go] = (Object)go.MemberwiseClone();
            foreach (var c in go.components) map[c] = (Object)c.MemberwiseClone();
            foreach (var ch in go.transform.children) Collect(ch.gameObject, map);
        }

        static void Remap(Object o, Dictionary<Object, Object> map)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(o);
                    // Unity keeps on each clone the listeners that were set up in the editor; here
                    // even those are lost.
                    if (v is Object u && map.TryGetValue(u, out var n)) f.SetValue(o, n);
                    else if (v is Events.UnityEventBase) f.SetValue(o, Activator.CreateInstance(v.GetType()));
                }
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        internal List<Component> components = new List<Component>();
        bool active = true;

        // Every GameObject starts with a RectTransform as its first component.
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, but here it is always a
            // RectTransform, so transform can be cast to one.
            AddComponent<RectTransform>();
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        /// <summary>
        /// Only the flag changes; Unity also runs OnEnable or OnDisable on the object's components.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component
        {
            // Unity would also call Awake and OnEnable on the new component; nothing is called
            // here.
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        // Depth first, this object first; as in Unity, objects not active in the hierarchy are skipped.
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            for (var p = transform.parent; p != null; p = p.parent)
                if (!p.gameObject.active) return list.ToArray();
            AddInChildren(this, list);
            return list.ToArray();
        }

        static void AddInChildren<T>(GameObject go, List<T> list)
        {
            if (!go.active) return;
            foreach (var c in go.components)
                if (c is T t) list.Add(t);
            foreach (var ch in go.transform.children) AddInChildren(ch.gameObject, list);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            // localPosition is left as it is, whereas Unity's SetParent keeps the world position
            // and changes the local one to match.
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class MonoBehaviour : Component { }

    public class MeshRenderer : Component
    {
        public Material material { get; set; }
    }

    public class Material : Object { }

    public class Texture2D : Object { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        // Setting a min edge keeps the opposite edge in place.
        public float xMin { get => x; set { width += x - value; x = value; } }
        public float yMin { get => y; set { height += y - value; y = value; } }
        public float xMax { get => x + width; set => width = value - x; }
        public float yMax { get => y + height; set => height = value - y; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        static byte ToByte(float f) => (byte)MathF.Round(Math.Clamp(f, 0f, 1f) * 255f);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    // Kept in memory only.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        // The texture of the last SetCursor call (null for the default cursor).
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public enum KeyCode { LeftShift }

    public static class Input
    {
        // The keys held down; the host fills it.
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        // The pointer in screen units (y up) and the mouse buttons held (0 left, 1 right); the host fills them.
        public static Vector3 mousePosition;
        public static readonly HashSet<int> buttons = new HashSet<int>();
        public static bool GetMouseButton(int button) => buttons.Contains(button);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var l in listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}

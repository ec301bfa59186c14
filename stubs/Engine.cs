// Stand-in for the Unity engine (UnityEngine): objects, components, the frame loop, input, camera and
// the few other engine services the game's scripts call. Engine.Frame is the host's call for one frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        public static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Object> destroyed = new List<Object>();

        public static List<GameObject> All()
        {
            var all = new List<GameObject>();
            void Walk(Transform t) { all.Add(t.gameObject); t.children.ForEach(Walk); }
            roots.ToList().ForEach(Walk);
            return all;
        }

        public static List<T> Components<T>() => All().SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Destroy(Object o) => destroyed.Add(o);

        // Messages reach a behaviour by name, whatever the method's access.
        internal static void Call(object target, string method, object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (m != null) m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
        }

        // One frame: the physics step, Start once, Update, OnGUI, then the frame's Destroys.
        public static void Frame()
        {
            Physics2D.Step();
            foreach (var p in Components<ParticleSystem>()) p.time += deltaTime;
            var behaviours = Components<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            foreach (var b in behaviours.Where(b => b.enabled && b.started)) Call(b, "Update", null);
            GUILayout.labels.Clear();
            foreach (var b in Components<MonoBehaviour>().Where(b => b.enabled)) Call(b, "OnGUI", null);
            foreach (var o in destroyed)
                if (o is GameObject g) (g.transform.parent?.children ?? roots).Remove(g.transform);
                else if (o is Component c) c.gameObject.components.Remove(c);
            destroyed.Clear();
        }
    }

    public class Object
    {
        /// <summary>
        /// The original is cast to GameObject, so a component given here throws, while Unity clones
        /// that component's object and returns the copy of the component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy((GameObject)original, null, map);
            foreach (var c in map.Values) Repoint(c, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<object, object> map)
        {
            var g = (GameObject)o.MemberwiseClone();
            map[o] = g;
            g.components = o.components.Select(c =>
            {
                var k = (Component)c.MemberwiseClone();
                if (k is MonoBehaviour m) m.started = false;
                return (Component)(map[c] = k);
            }).ToList();
            g.transform = (Transform)map[o.transform];
            g.transform.children = new List<Transform>();
            g.transform.parentTransform = parent;
            (parent?.children ?? Engine.roots).Add(g.transform);
            foreach (var child in o.transform.children) Copy(child.gameObject, g.transform, map);
            g.name = o.name + (parent == null ? "(Clone)" : "");
            return g;
        }

        // References inside the clone, arrays too, point at the clone's own parts.
        static void Repoint(object c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
                    else if (v is Object[] a)
                    {
                        a = (Object[])a.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a[i] != null && map.TryGetValue(a[i], out n)) a[i] = (Object)n;
                        f.SetValue(c, a);
                    }
                }
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        /// <summary>
        /// A name with slashes is matched whole here, while Unity's Find reads it as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.All().Find(g => g.name == name);
        /// <summary>
        /// Any tag string is accepted and an unknown one gives null, while Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.All().Find(g => g.tag == tag);

        /// <summary>
        /// A message no behaviour has is silently ignored here, while Unity's default logs an error
        /// when nothing receives it.
        /// </summary>
        public void SendMessage(string method, params object[] args)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method, args);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // A new parent keeps the world position and rotation, as Unity's does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var (p, r) = (position, rotation);
                (parentTransform?.children ?? Engine.roots).Remove(this);
                parentTransform = value;
                (value?.children ?? Engine.roots).Add(this);
                (position, rotation) = (p, r);
            }
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) => children.Find(c => c.name == name);
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        public float duration = 1, time;
        public bool IsAlive() => time < duration;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Fixed at 800 by 600 here, unlike Unity, where these follow the screen or target texture.
        /// </summary>
        public int pixelWidth = 800, pixelHeight = 600;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        float PixelsPerUnit => pixelHeight / 2f / orthographicSize;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(pixelWidth / 2f + l.x * PixelsPerUnit, pixelHeight / 2f + l.y * PixelsPerUnit, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation *
            new Vector3((s.x - pixelWidth / 2f) / PixelsPerUnit, (s.y - pixelHeight / 2f) / PixelsPerUnit, s.z);
    }

    public static class GUILayout
    {
        public static readonly List<string> labels = new List<string>();
        public static void Label(string text) => labels.Add(text);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string loadedLevelName;
        /// <summary>
        /// Only the name is recorded, unlike Unity, which replaces the scene's objects; the old
        /// objects stay until the host rebuilds.
        /// </summary>
        public static void LoadLevel(string name) => loadedLevelName = name;
    }

    public enum KeyCode { A, B, D, E, P, Q, R, S, W }

    public struct Touch
    {
        public Vector2 position;
    }

    // The input device: the host names what is held each frame.
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetButtonDown(string button) => held.Contains(button) && !last.Contains(button);
        public static void Set(params string[] names) => (last, held) = (held, new HashSet<string>(names));
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        /// <summary>
        /// A plain delegate called directly, unlike Unity's ButtonClickedEvent with AddListener and
        /// Invoke.
        /// </summary>
        public Action onClick;
    }
}

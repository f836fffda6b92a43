// Stand-in for the Unity engine and its UNet networking: only the members the game's scripts call.
// It keeps a scene of live objects, creates components as Unity does (Awake when added, Start before
// their first frame, Update each frame), runs coroutines and delayed Destroy, loads prefabs from
// Resources/NAME.prefab and sends messages by name. No renderer, no physics simulation, no real
// networking: one process is the host (server and local client). EngineHost is the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<GameObject> Spawned = new List<GameObject>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        // Buttons held down for the next frame only.
        public static readonly HashSet<string> ButtonsDown = new HashSet<string>();
        public static bool ServerActive;
        public static GameObject LocalPlayer;
        static readonly Dictionary<IEnumerator, float> Routines = new Dictionary<IEnumerator, float>();

        public static void Frame(float dt)
        {
            Time.time += dt;
            Time.deltaTime = dt;
            var behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in behaviours)
                b.Call("Update");
            foreach (var routine in Routines.Where(r => Time.time >= r.Value).Select(r => r.Key).ToList())
                Step(routine);
            Objects.RemoveAll(o => Time.time >= o.destroyAt);
            ButtonsDown.Clear();
        }

        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
                Routines[routine] = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            else
                Routines.Remove(routine);
        }

        public static void Reset()
        {
            Objects.Clear();
            Spawned.Clear();
            Axes.Clear();
            ButtonsDown.Clear();
            Routines.Clear();
            ServerActive = false;
            LocalPlayer = null;
            Time.time = 0;
        }
    }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original) => Instantiate(original, default, Quaternion.identity);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Unity throws only for null, and for a component it clones the whole GameObject and
            // returns the copied component. This stub throws for anything that is not a
            // GameObject.
            if (!(original is GameObject prefab))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = new GameObject(prefab.name + "(Clone)");
            go.transform.position = position;
            go.transform.rotation = rotation;
            // Unlike Unity, the copy gets fresh components of the same types, without the prefab's
            // field values or its children.
            foreach (var c in prefab.components.Where(c => !(c is Transform)))
                go.AddComponent(c.GetType());
            return go;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // A component passed here is ignored, whereas Unity removes a destroyed component from
            // its GameObject.
            if (obj is GameObject go)
                go.destroyAt = Math.Min(go.destroyAt, Time.time + t);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal float destroyAt = float.PositiveInfinity;
        readonly bool live;

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            if (live)
                EngineHost.Objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity makes components without calling a constructor that takes arguments.
            var c = (Component)(type.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(type)
                : RuntimeHelpers.GetUninitializedObject(type));
            c.gameObject = this;
            components.Add(c);
            if (live && c is MonoBehaviour b)
                b.Call("Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A name that no component answers is skipped silently, whereas Unity's default logs an
        /// error when a message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => EngineHost.Objects.Where(o => IsSelfOrChild(o.transform))
            .SelectMany(o => o.components.OfType<T>()).ToArray();

        bool IsSelfOrChild(Transform t) => t != null && (t == transform || IsSelfOrChild(t.parent));
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal void Call(string methodName, object value = null)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        public void StartCoroutine(IEnumerator routine) => EngineHost.Step(routine);
    }

    public class Transform : Component
    {
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => _parent;
            set { var p = position; _parent = value; position = p; }
        }

        // A parent's rotation and scale are not applied to its children.
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Vector3 forward
        {
            get => rotation.forward;
            // Unity normalizes the direction it stores, but this stub keeps the vector as given,
            // so forward can read back longer than 1.
            set => rotation = new Quaternion(value);
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    // A rotation kept as the direction it faces, with no roll.
    public record struct Quaternion(Vector3 forward)
    {
        public static Quaternion identity => new Quaternion(new Vector3(0, 0, 1));
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Unity returns an enabled camera tagged MainCamera, but this stub takes the first object
        /// that has any Camera.
        /// </summary>
        public static Camera main => EngineHost.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Unity throws for an axis or button name that is not set up in its input settings. Here
        /// an unknown axis reads 0 and an unknown button is never down.
        /// </summary>
        public static float GetAxis(string axisName) => EngineHost.Axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => EngineHost.ButtonsDown.Contains(buttonName);
    }

    public static class Resources
    {
        // A prefab is Resources/NAME.prefab beside the build output, naming its components one type a line.
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file))
                return null;
            var prefab = new GameObject(path, false);
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l != ""))
                prefab.AddComponent(typeof(Resources).Assembly.GetType(line, true));
            return prefab;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => EngineHost.ServerActive;
        public bool isLocalPlayer => gameObject == EngineHost.LocalPlayer;
    }

    public static class NetworkServer
    {
        public static void Spawn(GameObject obj)
        {
            if (!EngineHost.ServerActive)
            {
                Debug.LogError("NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            EngineHost.Spawned.Add(obj);
            Debug.Log("Spawn " + obj.name + " at " + obj.transform.position);
        }
    }

    public class ServerAttribute : Attribute { }

    public class CommandAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component { }
}

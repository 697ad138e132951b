// Stand-in for the Unity engine (UnityEngine), which no registry serves: only the members the game
// calls, doing their work for real. Engine is the host's side: it loads a scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        private static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Passing a component here throws InvalidCastException; Unity copies that component's
        /// GameObject and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).Clone(null);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        /// <summary>
        /// Only Awake is sent, to behaviours not yet woken, on activation; Unity also sends
        /// OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Engine.loading) Engine.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            foreach (var component in components.Skip(1))
            {
                // MemberwiseClone keeps fields that point into the original hierarchy pointing
                // there; Unity's Instantiate redirects such references to the copies.
                var clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform) child.gameObject.Clone(copy.transform);
            if (parent == null) Engine.Wake(copy);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>The engine's own per-frame work of a built-in component.</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }

        /// <summary>
        /// Only parent positions are added; Unity also applies the parents' rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var world = position;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = world;
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// The type is ignored; Unity adds the required component when the class is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>The host sets the axes, buttons and joysticks; the game reads them.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> _Axes = new Dictionary<string, float>();
        private static readonly HashSet<string> _ButtonsDown = new HashSet<string>();
        private static string[] _Joysticks = new string[0];

        /// <summary>
        /// An unknown axis gives 0 here and an unknown button gives false; Unity throws
        /// ArgumentException for an axis or button that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => _Axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => _ButtonsDown.Contains(buttonName);
        public static string[] GetJoystickNames() => _Joysticks;

        public static void SetAxis(string axisName, float value) => _Axes[axisName] = value;
        /// <summary>The button reads as pressed down during the next frame.</summary>
        public static void PressButton(string buttonName) => _ButtonsDown.Add(buttonName);
        public static void SetJoystickNames(params string[] names) => _Joysticks = names;

        internal static void EndFrame() => _ButtonsDown.Clear();
        internal static void Reset() { _Axes.Clear(); _ButtonsDown.Clear(); _Joysticks = new string[0]; }
    }

    public static class Application
    {
        /// <summary>
        /// The bare local application data folder, where Unity appends company and product folders.
        /// </summary>
        public static string persistentDataPath => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    }

    /// <summary>Loads the files of the Resources folder copied beside the game.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            // Only PNG and .controller files load, and any other kind gives null; Unity loads any
            // asset in Resources.
            switch (Path.GetExtension(file))
            {
                case ".png":
                    // The PNG header holds the width and height as big-endian integers at bytes 16 and 20.
                    var bytes = File.ReadAllBytes(file);
                    int Read(int at) => (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
                    var texture = new Texture2D(Read(16), Read(20));
                    var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = path;
                    return sprite;
                case ".controller":
                    return new RuntimeAnimatorController { name = path };
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// The host's side of the engine: loads a scene, then runs its frames as Unity's player loop does.
    /// </summary>
    public static class Engine
    {
        internal static bool loading;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly FrameSynchronizationContext _Context = new FrameSynchronizationContext();
        private static readonly Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Replaces the scene with the objects that build creates, then wakes them.</summary>
        public static void LoadScene(Action build)
        {
            // OnDestroy is never sent, neither here nor in Frame, as Unity does.
            foreach (var gameObject in GameObject.all.ToList()) MarkDestroyed(gameObject);
            destroyQueue.Clear();
            Input.Reset();
            Time.timeScale = 1f;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var gameObject in GameObject.all.ToList()) if (gameObject.transform.parent == null) Wake(gameObject);
        }

        /// <summary>One frame: Start, physics, Update, awaited continuations, LateUpdate, then destruction.</summary>
        public static void Frame(float seconds)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_Context);
            try
            {
                Time.unscaledDeltaTime = seconds;
                Time.deltaTime = seconds * Time.timeScale;
                var behaviours = GameObject.all.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
                bool Live(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
                foreach (var b in behaviours.OfType<MonoBehaviour>())
                    if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
                // Physics steps once per frame and FixedUpdate is never sent; Unity steps on a
                // fixed timestep, calling FixedUpdate each step.
                if (Time.timeScale > 0f)
                    foreach (var body in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList()) body.Step();
                foreach (var b in behaviours) if (Live(b)) { b.EngineUpdate(); Call(b, "Update"); }
                _Context.Run();
                foreach (var b in behaviours) if (Live(b)) Call(b, "LateUpdate");
                foreach (var obj in destroyQueue.ToList())
                {
                    if (obj is Component component) component.gameObject.components.Remove(component);
                    if (obj is GameObject gameObject) gameObject.transform.parent = null;
                    MarkDestroyed(obj);
                }
                destroyQueue.Clear();
                Input.EndFrame();
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        internal static void Wake(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy) return;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList()) Awake(behaviour);
            foreach (Transform child in gameObject.transform) Wake(child.gameObject);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        private static void MarkDestroyed(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                foreach (var component in gameObject.components) component.destroyed = true;
                foreach (Transform child in gameObject.transform) MarkDestroyed(child.gameObject);
            }
        }

        private static void Call(Behaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!_Methods.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                _Methods[key] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Resumes awaited code inside the frame, as Unity's synchronisation context does.</summary>
        private sealed class FrameSynchronizationContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> _Posted = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback callback, object state) { lock (_Posted) _Posted.Enqueue((callback, state)); }
            public override void Send(SendOrPostCallback callback, object state) => callback(state);

            internal void Run()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) next;
                    lock (_Posted) { if (_Posted.Count == 0) return; next = _Posted.Dequeue(); }
                    next.callback(next.state);
                }
            }
        }
    }
}

// plain stand-in for Unity's engine, written from the scripts' calls: objects, components, behaviours and the frame loop
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a null reference is false here, while Unity's test also gives false for a destroyed
        /// object.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Clone(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0) => Engine.doomed.Add((Time.time + t, obj));
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name, bool prefab = false) //a prefab takes no part in the scene
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        internal GameObject Clone(Transform parent) //copy with children and components' field values
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children
            .Where(c => c.gameObject.activeSelf).Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        Vector3 local; //position relative to the parent
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => up;
            set
            {
                var world = position; //keep the world position, as Unity does
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // World position here is just the parent's position plus the local offset. The
            // parent's rotation and scale, which Unity applies, are ignored.
            get => up ? up.position + local : local;
            set => local = up ? value - up.position : value;
        }

        internal Vector3 lossyScale => up ? Vector3.Scale(up.lossyScale, localScale) : localScale;

        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulers) => rotation *= Quaternion.Euler(eulers);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void Invoke(string methodName, float time) => Engine.timers.Add((Time.time + time, this, () => Engine.Send(this, methodName)));
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
        float rate; //particles per second

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Engine //the frame loop that Unity would run: the host boots it and steps it
    {
        public static readonly List<GameObject> objects = new List<GameObject>(); //the scene's objects
        internal static readonly List<(float due, MonoBehaviour owner, Action call)> timers = new List<(float, MonoBehaviour, Action)>();
        internal static readonly List<(float due, GameObject obj)> doomed = new List<(float, GameObject)>();
        internal static string nextScene;
        static Action<string> build;
        static int frame;

        public static void Boot(Action<string> builder, string scene) //start afresh at time 0 with the given scene
        {
            build = builder;
            frame = 0;
            Time.time = 0;
            Application.hasQuit = false;
            Input.held = new HashSet<string>();
            Input.axes = new Dictionary<string, float>();
            Input.EndFrame();
            Load(scene);
        }

        static void Load(string scene)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            timers.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            nextScene = null;
            build(scene);
        }

        public static void Step() //one frame
        {
            Time.time = ++frame * Time.deltaTime;
            StartAll();
            foreach (var behaviour in Live())
            {
                Send(behaviour, "Update");
            }
            var due = timers.FindAll(t => t.due <= Time.time + 1e-4f);
            timers.RemoveAll(t => t.due <= Time.time + 1e-4f);
            foreach (var timer in due.Where(t => !t.owner.gameObject.destroyed))
            {
                timer.call();
            }
            StartAll();
            // Trigger messages come here, after Update and the timers, whereas Unity runs its
            // physics step and trigger messages before Update.
            Physics.Simulate();
            doomed.FindAll(d => d.due <= Time.time + 1e-4f).ForEach(d => Remove(d.obj));
            doomed.RemoveAll(d => d.due <= Time.time + 1e-4f);
            if (nextScene != null)
            {
                Load(nextScene);
            }
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live() => objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static void StartAll() //Start once before a behaviour's first Update or trigger
        {
            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        static void Remove(GameObject obj) //with its children
        {
            obj.destroyed = true;
            objects.Remove(obj);
            obj.transform.children.ForEach(c => Remove(c.gameObject));
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args) //messages are found by name
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Only WaitForSeconds can be yielded here, and any other value, null included,
                // fails, whereas Unity waits one frame for null.
                timers.Add((Time.time + ((WaitForSeconds)routine.Current).seconds, owner, () => Resume(owner, routine)));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f; //fixed frame step
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static HashSet<string> held = new HashSet<string>(); //buttons and keys held, set by the host
        public static Dictionary<string, float> axes = new Dictionary<string, float>(); //axis values, set by the host
        static HashSet<string> last = new HashSet<string>(); //held on the frame before

        internal static void EndFrame() => last = new HashSet<string>(held);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;

        public static bool GetButton(string buttonName) => held.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !last.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && last.Contains(buttonName);

        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Application
    {
        public static bool hasQuit { get; internal set; } //the host stops after the frame where Quit was called

        public static void Quit() => hasQuit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

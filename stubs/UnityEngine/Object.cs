// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. It draws nothing; Engine.cs runs the scripts frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public string name;

        internal virtual bool Destroyed => destroyed;

        // A destroyed object equals null and tests false, as in the engine.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        /// <summary>
        /// The as cast turns a component into null here, while Unity's Destroy removes a component
        /// from its object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj as GameObject, t);
        /// <summary>
        /// Only a GameObject original works here and any other type fails the cast, while Unity
        /// also clones from a component and returns that component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Engine.Clone((GameObject)(Object)original, position);
        /// <summary>
        /// A component target fails the cast here, while Unity keeps the component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;
        public static T FindObjectOfType<T>() where T : class
            => Engine.Live().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, persistent, prefab;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // A deactivated object's coroutines stop.
            if (!value)
                foreach (MonoBehaviour m in GetComponentsInChildren<MonoBehaviour>())
                    m.coroutines.Clear();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Engine.Awake(Attach(new T()));

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m)
                Engine.behaviours.Add(m);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched here too, while Unity's GetComponentInChildren skips
        /// inactive objects unless asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();
        internal IEnumerable<T> GetComponentsInChildren<T>() where T : class
            => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>()));

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal override bool Destroyed => !gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started;

        // Runs the routine at once up to its first yield, then on the frames as it asks.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Resume(this, c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.RemoveAll(c => c.routine == routine);
        public void StopAllCoroutines() => coroutines.Clear();
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
    }

    public class Transform : Component
    {
        Vector3 world;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        // Children move with their parent.
        public Vector3 position
        {
            get => world;
            set
            {
                Vector3 move = value - world;
                world = value;
                foreach (Transform child in children)
                    child.position += move;
            }
        }

        // Keeps the world position, as SetParent does by default.
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }
}

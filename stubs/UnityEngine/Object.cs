// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, with activation, components, Instantiate, Destroy and coroutines by name.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) Engine.doomed.Add(obj);
        }

        /// <summary>
        /// The cast throws for a Component argument. Unity accepts a component and keeps its
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Engine.kept.Add((GameObject)target);

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, c => { c.transform.position = position; c.transform.rotation = rotation; });
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly System.Collections.Generic.List<Component> components = new();
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only the Transform or RectTransform is created, and any other component types in the
            // list are ignored. Unity adds each listed component.
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        internal Component Attach(Component c)
        {
            if (c is Transform t) transform = t;
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) Engine.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get => m_Enabled;
            set { m_Enabled = value; Engine.Sync(this); }
        }

        internal bool live => !destroyed && awoken && m_Enabled && gameObject.activeInHierarchy;

        // Work the stand-ins do once a frame, after LateUpdate.
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName)
        {
            // An unknown method name throws here. Unity logs an error instead. A coroutine started
            // on an inactive object runs its first step here, while Unity refuses to start it and
            // logs an error.
            var routine = new Engine.Routine { owner = this, body = (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null) };
            if (routine.Step()) Engine.routines.Add(routine);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

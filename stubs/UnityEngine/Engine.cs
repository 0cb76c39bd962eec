// Stand-in for the Unity player loop: the objects in the world, lifecycle messages found by name,
// frames of simulated time, coroutines, end-of-frame destroys, Instantiate's copying and scene
// loading. The example drives it: it registers the scene builders, runs frames and reads the roots.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new();
        internal static readonly HashSet<GameObject> kept = new();
        internal static readonly List<Behaviour> behaviours = new();
        internal static readonly List<Object> doomed = new();
        internal static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        public static readonly Dictionary<string, Action> scenes = new();
        internal static string scene;
        internal static int frameCount;

        public static IEnumerable<GameObject> Roots => roots.ToArray();

        public static void Frame()
        {
            frameCount++;
            foreach (var b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame in this stub. In Unity, the number of
            // FixedUpdate calls in a frame follows the fixed timestep and can be zero or several.
            foreach (var b in Live()) if (b.started) Call(b, "FixedUpdate");
            foreach (var b in Live()) if (b.started) Call(b, "Update");
            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || r.Ready() && !r.Step()) routines.Remove(r);
            }
            foreach (var b in Live()) if (b.started) Call(b, "LateUpdate");
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Tick();
            // Trigger messages go out here, after LateUpdate. Unity sends them in the physics step
            // that follows FixedUpdate, before Update.
            Physics.Contacts();
            var now = doomed.ToArray();
            doomed.Clear();
            foreach (var o in now) Kill(o);
            Input.mouse = Vector2.zero;
        }

        static IEnumerable<Behaviour> Live() => behaviours.ToArray().Where(b => b.live);

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; t != null && m == null; t = t.BaseType) m = t.GetMethods(all).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        // As in Unity, an exception in one script's message is logged and the frame goes on.
        internal static void Call(object target, string name, params object[] args)
        {
            var m = Method(target.GetType(), name);
            try { m?.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Refresh(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is Behaviour b) Sync(b);
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Sync(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool want = b.live;
            if (want != b.onEnabled) { b.onEnabled = want; Call(b, want ? "OnEnable" : "OnDisable"); }
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
                foreach (var c in g.components.ToArray()) Kill(c);
                g.transform.Link(null);
                roots.Remove(g);
                kept.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                if (c is not Transform) c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Action<GameObject> place = null)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(original, map);
            foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            place?.Invoke(copy);
            if (parent != null) copy.transform.SetParent(parent, false);
            Refresh(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var g = new GameObject(original.name, original.transform.GetType()) { activeSelf = original.activeSelf };
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (var c in original.components) if (c is not Transform) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var t in original.transform.children) Copy(t.gameObject, map).transform.Link(g.transform);
            return g;
        }

        // Fields Unity would serialize (public or [SerializeField]), with references into the copied
        // tree pointed at the copies.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case UnityEvent e:
                    var copy = new UnityEvent();
                    foreach (var l in e.listeners)
                        copy.AddListener(l.Target != null && map.TryGetValue(l.Target, out var t) ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), t, l.Method) : l);
                    return copy;
                case ValueType when !value.GetType().IsPrimitive && !value.GetType().IsEnum:
                    CopyFields(value, value, map);
                    break;
            }
            return value;
        }

        internal static void LoadScene(string name)
        {
            // The old roots are destroyed and the new scene is built within this call. In Unity,
            // LoadScene completes in the next frame. An unregistered name throws
            // KeyNotFoundException here, while Unity logs an error instead.
            foreach (var g in roots.ToArray()) if (!kept.Contains(g)) Kill(g);
            scene = name;
            scenes[name]();
        }

        // Forgets the whole world (every object then compares equal to null) and the stand-ins' state.
        public static void Reset()
        {
            foreach (var g in roots) Forget(g);
            roots.Clear();
            kept.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            scene = null;
            frameCount = 0;
            PlayerPrefs.DeleteAll();
            Cursor.lockState = CursorLockMode.None;
            GUIUtility.systemCopyBuffer = "";
            Application.Reset();
            Physics.contacts.Clear();
            Gamepad.devices.Clear();
            Steamworks.SteamAPI.Reset();
            Mirror.NetworkServer.active = false;
            Mirror.NetworkClient.localPlayer = null;
            Mirror.NetworkStartPosition.positions.Clear();
        }

        static void Forget(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children) Forget(t.gameObject);
        }

        internal sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            object wait;
            float until;

            internal bool Step()
            {
                if (!body.MoveNext()) return false;
                wait = body.Current;
                if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                return true;
            }

            /// <summary>
            /// Any other yielded value, including a nested IEnumerator, resumes the routine next
            /// frame. Unity instead runs a yielded IEnumerator to completion as a nested coroutine
            /// before resuming.
            /// </summary>
            internal bool Ready() => wait switch
            {
                WaitForSeconds => Time.time >= until - 0.001f,
                WaitUntil u => u.predicate(),
                _ => true,
            };
        }
    }
}

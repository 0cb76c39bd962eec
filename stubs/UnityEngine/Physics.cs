// Stand-in for UnityEngine's physics: colliders as axis-aligned boxes, the CharacterController's
// Move (only downward contact with the tops of boxes is resolved), Physics.Raycast, and trigger
// contacts with OnTriggerEnter/OnTriggerExit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Extents { get; }
        internal Vector3 Min => Center - Extents;
        internal Vector3 Max => Center + Extents;

        internal bool Contains(Vector3 p) => p.x > Min.x && p.x < Max.x && p.y > Min.y && p.y < Max.y && p.z > Min.z && p.z < Max.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box stays axis-aligned and ignores the transform's rotation, whereas Unity's
        /// BoxCollider turns with its object.
        /// </summary>
        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Extents => size / 2f;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Extents => new(radius, height / 2f, radius);

        public void Move(Vector3 motion)
        {
            Vector3 next = transform.position + motion;
            float bottom = Min.y;
            isGrounded = false;
            if (motion.y < 0f)
            {
                foreach (var c in Physics.Colliders())
                {
                    if (c == this || c.isTrigger) continue;
                    Vector3 lo = c.Min, hi = c.Max;
                    bool across = next.x + radius > lo.x && next.x - radius < hi.x && next.z + radius > lo.z && next.z - radius < hi.z;
                    if (across && bottom >= hi.y - 0.001f && bottom + motion.y <= hi.y)
                    {
                        next.y = Mathf.Max(next.y, hi.y - center.y + height / 2f);
                        isGrounded = true;
                    }
                }
            }
            transform.position = next;
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new();

        internal static IEnumerable<Collider> Colliders() => Engine.behaviours.OfType<Collider>().Where(c => c.live).ToArray();

        // A collider that holds the origin is not hit, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            foreach (var c in Colliders())
            {
                // Trigger colliders are always skipped. Unity's Raycast hits triggers by default,
                // because Physics.queriesHitTriggers starts true.
                if (c.isTrigger || c.Contains(origin)) continue;
                float near = 0f, far = maxDistance;
                Vector3 lo = c.Min, hi = c.Max;
                bool miss = false;
                foreach (var (o, v, a, b) in new[] { (origin.x, d.x, lo.x, hi.x), (origin.y, d.y, lo.y, hi.y), (origin.z, d.z, lo.z, hi.z) })
                {
                    if (v == 0f) { miss |= o < a || o > b; continue; }
                    float t1 = (a - o) / v, t2 = (b - o) / v;
                    near = Mathf.Max(near, System.Math.Min(t1, t2));
                    far = System.Math.Min(far, Mathf.Max(t1, t2));
                }
                if (!miss && near <= far) return true;
            }
            return false;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 a0 = a.Min, a1 = a.Max, b0 = b.Min, b1 = b.Max;
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        internal static void Contacts()
        {
            var live = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Any overlap of a trigger with another live collider counts. Unity sends trigger
            // messages only when one of the pair has a Rigidbody, or is a CharacterController.
            for (int i = 0; i < live.Count; i++)
                for (int j = 0; j < live.Count; j++)
                    if (live[i].isTrigger && i != j && !(live[j].isTrigger && j < i) && Overlap(live[i], live[j])) now.Add((live[i], live[j]));
            foreach (var (a, b) in now.Except(contacts)) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
            foreach (var (a, b) in contacts.Except(now)) if (a.live && b.live) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            contacts = now;
        }

        static void Send(Collider to, string message, Collider other)
        {
            foreach (var s in to.gameObject.GetComponents<MonoBehaviour>()) Engine.Call(s, message, other);
        }
    }
}

// Stand-in for Unity's physics: box and sphere colliders (as axis-aligned shapes), rigidbodies whose
// velocity moves them, OnTriggerEnter/Stay/Exit when two colliders overlap and one of them has a
// Rigidbody, and SphereCast against a layer mask. Only the members the project calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true;
        internal Vector3 Center { get { return transform.position; } }
        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal virtual float Radius { get { return 0; } }

        internal Vector3 ClosestPoint(Vector3 p) {
            Vector3 c = Center, e = Extents;
            return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
        }

        internal float Distance(Vector3 p) { return System.Math.Max(0, Vector3.Distance(ClosestPoint(p), p) - Radius); }

        internal bool Overlaps(Collider other) {
            if (this is SphereCollider) return other.Distance(Center) <= Radius;
            if (other is SphereCollider) return Distance(other.Center) <= other.Radius;
            Vector3 d = Center - other.Center, e = Extents + other.Extents;
            return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
        internal override float Radius {
            get { Vector3 s = transform.lossyScale; return radius * System.Math.Max(Mathf.Abs(s.x), System.Math.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }
    }

    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
    }

    public static class Physics {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static IEnumerable<T> Live<T>() { return PlayerLoop.objects.Where(PlayerLoop.Live).SelectMany(o => o.components.OfType<T>()); }

        internal static void Step() {
            foreach (Rigidbody rb in Live<Rigidbody>().Where(rb => !rb.isKinematic)) rb.transform.position += rb.velocity * Time.deltaTime;
            List<Collider> colliders = Live<Collider>().Where(c => c.enabled).ToList();
            HashSet<Collider> withBody = colliders.Where(c => c.GetComponent<Rigidbody>() != null).ToHashSet();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    bool moving = withBody.Contains(a) || withBody.Contains(b);
                    if (a.gameObject != b.gameObject && moving && a.Overlaps(b)) now.Add((a, b));
                }
            }
            var old = contacts;
            contacts = now;
            foreach (var pair in now) Notify(pair, old.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in old.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Notify(pair, "OnTriggerExit");
        }

        static void Notify((Collider a, Collider b) pair, string message) {
            Send(pair.a, pair.b, message);
            Send(pair.b, pair.a, message);
        }

        static void Send(Collider self, Collider other, string message) {
            foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                if (script.awoken && !script.destroyed) script.Send(message, other);
            }
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) {
            List<Collider> targets = Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
            for (float d = 0; d <= maxDistance; d += radius / 2) {
                Vector3 p = ray.origin + ray.direction.normalized * d;
                if (targets.Any(c => c.Distance(p) <= radius)) return true;
            }
            return false;
        }
    }
}

// Stand-in for the physics step: after each FixedUpdate it moves the rigidbodies, then finds overlapping collider
// pairs and sends OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit to the MonoBehaviours of both sides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Collider m_This, m_Other;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider thisCollider => m_This;
        public Collider otherCollider => m_Other;
    }

    public class Collision
    {
        internal Collider m_Collider;
        internal ContactPoint[] m_Contacts = new ContactPoint[0];
        public Collider collider => m_Collider;
        public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        /// <summary>
        /// Returns the same array on each access, whereas Unity allocates a new copy each time.
        /// </summary>
        public ContactPoint[] contacts => m_Contacts;
        public int contactCount => m_Contacts.Length;
        public ContactPoint GetContact(int index) => m_Contacts[index];
        public int GetContacts(ContactPoint[] contacts)
        {
            int n = System.Math.Min(contacts.Length, m_Contacts.Length);
            System.Array.Copy(m_Contacts, contacts, n);
            return n;
        }
    }

    internal static class PhysicsStep
    {
        // Pairs touching at the last step, and whether they touched as a trigger pair.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Init()
        {
            Engine.FixedSystems += Step;
            Engine.ResetSystems += () => { touching.Clear(); Physics.Reset(); };
        }

        static void Step()
        {
            foreach (var rb in Engine.components.OfType<Rigidbody>().ToList())
                if (!rb.destroyed) rb.Integrate(Time.fixedDeltaTime);
            Contacts();
        }

        static void Contacts()
        {
            var cols = new List<(Collider col, Shape s, Bounds b, Rigidbody rb)>();
            foreach (var c in Physics.LiveColliders().ToList())
                if (c.TryShape(out var s)) cols.Add((c, s, s.Bounds(), c.attachedRigidbody));
            var now = new Dictionary<(Collider, Collider), bool>();
            var blobs = new List<Blob>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, b) = (cols[i], cols[j]);
                    if (a.rb == null && b.rb == null) continue;
                    if (a.rb == b.rb && a.rb != null) continue;
                    if (a.rb != null && !a.rb.detectCollisions || b.rb != null && !b.rb.detectCollisions) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && !Dynamic(a.rb) && !Dynamic(b.rb)) continue;
                    if (!a.b.Intersects(b.b)) continue;
                    var key = Physics.Pair(a.col, b.col);
                    if (Physics.ignored.Contains(key)) continue;
                    blobs.Clear();
                    a.s.Minkowski(b.s, blobs);
                    // Overlapping pairs only get messages and nothing pushes them apart, whereas
                    // Unity's solver separates non-trigger bodies.
                    if (blobs.Any(x => x.Contains(b.s.c)) || Touch(a.s, b.s)) now[key] = trigger;
                }
            var before = touching;
            touching = now;
            foreach (var kv in now)
            {
                bool was = before.TryGetValue(kv.Key, out var wasTrigger) && wasTrigger == kv.Value;
                Send(kv.Key.Item1, kv.Key.Item2, kv.Value, was ? "Stay" : "Enter");
            }
            // Unity sends no Exit when a side was disabled, deactivated or destroyed while touching.
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key) && kv.Key.Item1.Live && kv.Key.Item2.Live) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
        }

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        // Touching surfaces (a distance of zero) count as overlapping, as PhysX's contact offset makes them.
        static bool Touch(Shape a, Shape b)
        {
            var p = a.ClosestPoint(b.c);
            for (int i = 0; i < 4; i++) p = a.ClosestPoint(b.ClosestPoint(p));
            return (b.ClosestPoint(p) - p).sqrMagnitude < 1e-6f;
        }

        static void Send(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
                return;
            }
            Deliver(a, "OnCollision" + phase, MakeCollision(a, b));
            Deliver(b, "OnCollision" + phase, MakeCollision(b, a));
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            var contacts = new ContactPoint[0];
            if (self.TryShape(out var s) && other.TryShape(out var o))
            {
                var p = o.ClosestPoint(s.c);
                for (int i = 0; i < 4; i++) p = o.ClosestPoint(s.ClosestPoint(p));
                var n = s.c - p;
                if (n.sqrMagnitude < 1e-12f) n = o.c == s.c ? Vector3.up : s.c - o.c;
                // Only one contact point is made and its separation is left at zero, whereas Unity
                // can report several points, each with its own distance.
                contacts = new[] { new ContactPoint { m_This = self, m_Other = other, point = p, normal = n.normalized } };
            }
            var va = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
            var vb = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
            // The impulse is always zero here, whereas Unity reports the total impulse applied to
            // resolve the collision.
            return new Collision { m_Collider = other, m_Contacts = contacts, relativeVelocity = vb - va, impulse = Vector3.zero };
        }

        // To every MonoBehaviour (enabled or not) of the collider's object and of its rigidbody's object.
        static void Deliver(Collider self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (!mb.destroyed && go.activeInHierarchy) Messages.Invoke(mb, message, arg, true);
        }
    }
}

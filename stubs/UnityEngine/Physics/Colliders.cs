// Stand-in for Unity's colliders: Box, Sphere and Capsule give their world shape (from center, size/radius/height/
// direction and the transform) to Physics' queries and the trigger pass; MeshCollider holds values and is skipped.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial sharedMaterial { get; set; }
        /// <summary>
        /// This stub returns the same object as sharedMaterial, unlike Unity, whose getter clones a
        /// shared material into an instance for this collider, so an edit through it here also
        /// changes every collider sharing that material.
        /// </summary>
        public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
        public Bounds bounds => TryShape(out var s) ? s.Bounds() : new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);

        internal virtual bool TryShape(out Shape s) { s = default; return false; }
        internal bool Live => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        public Vector3 ClosestPoint(Vector3 position) => TryShape(out var s) ? s.ClosestPoint(position) : position;
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!TryShape(out var s)) return false;
            return Physics.CastOne(this, s, Shape.Sphere(ray.origin, 0), ray.direction, maxDistance, true, out hitInfo);
        }

        // The world scale factors of the transform, positive.
        internal Vector3 Scale => transform == null ? Vector3.one : Geo.Abs(transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool TryShape(out Shape s)
        {
            s = Shape.Box(transform.TransformPoint(center), Vector3.Scale(size, Scale) * 0.5f, transform.rotation);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool TryShape(out Shape s)
        {
            var k = Scale;
            s = Shape.Sphere(transform.TransformPoint(center), Mathf.Abs(radius) * Mathf.Max(k.x, Mathf.Max(k.y, k.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override bool TryShape(out Shape s)
        {
            var k = Scale;
            int d = Mathf.Clamp(direction, 0, 2);
            float r = Mathf.Abs(radius) * Mathf.Max(k[(d + 1) % 3], k[(d + 2) % 3]);
            float half = Mathf.Max(Mathf.Abs(height) * k[d] * 0.5f - r, 0);
            var axis = Vector3.zero; axis[d] = 1;
            var c = transform.TransformPoint(center);
            var h = transform.rotation * axis * half;
            s = Shape.Capsule(c - h, c + h, r);
            return true;
        }
    }

    /// <summary>
    /// This stub gives a MeshCollider no shape, so its bounds collapse to a point at the transform
    /// and raycasts, casts and overlaps never report it, unlike Unity, which tests against the
    /// mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public enum PhysicMaterialCombine { Average = 0, Multiply = 1, Minimum = 2, Maximum = 3 }
}

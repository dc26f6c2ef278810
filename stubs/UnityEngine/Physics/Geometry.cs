// Stand-in for PhysX's narrow phase: the simple collider shapes (sphere, capsule, oriented box) in world space,
// rays against them, and shape casts/overlaps answered as a ray/point against the Minkowski sum of two shapes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A collider or query volume: sphere (c, r), capsule (segment c-h..c+h, r) or oriented box (c, rot, half).
    internal struct Shape
    {
        public int kind; // 0 sphere, 1 capsule, 2 box
        public Vector3 c, h, half;
        public float r;
        public Quaternion rot;

        public static Shape Sphere(Vector3 c, float r) => new Shape { kind = 0, c = c, r = r, rot = Quaternion.identity };
        public static Shape Capsule(Vector3 p0, Vector3 p1, float r)
            => new Shape { kind = 1, c = (p0 + p1) * 0.5f, h = (p1 - p0) * 0.5f, r = r, rot = Quaternion.identity };
        public static Shape Box(Vector3 c, Vector3 half, Quaternion rot)
            => new Shape { kind = 2, c = c, half = Geo.Abs(half), rot = rot };

        public Shape Moved(Vector3 d) { var s = this; s.c += d; return s; }

        public Bounds Bounds()
        {
            if (kind == 2)
            {
                var m = Matrix3(rot);
                var e = new Vector3(
                    Math.Abs(m[0].x) * half.x + Math.Abs(m[1].x) * half.y + Math.Abs(m[2].x) * half.z,
                    Math.Abs(m[0].y) * half.x + Math.Abs(m[1].y) * half.y + Math.Abs(m[2].y) * half.z,
                    Math.Abs(m[0].z) * half.x + Math.Abs(m[1].z) * half.y + Math.Abs(m[2].z) * half.z);
                return new Bounds(c, e * 2);
            }
            return new Bounds(c, (Geo.Abs(h) + new Vector3(r, r, r)) * 2);
        }
        static Vector3[] Matrix3(Quaternion q) => new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };

        // The nearest point of the shape to p (p itself when inside).
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (kind == 2)
            {
                var inv = Quaternion.Inverse(rot);
                var q = inv * (p - c);
                return c + rot * new Vector3(Mathf.Clamp(q.x, -half.x, half.x), Mathf.Clamp(q.y, -half.y, half.y), Mathf.Clamp(q.z, -half.z, half.z));
            }
            var s = Geo.ClosestOnSegment(c - h, c + h, p);
            var d = p - s;
            return d.sqrMagnitude <= r * r ? p : s + d.normalized * r;
        }

        // The Minkowski sum of this (target) and -q (query), as blobs that a point at q.c is inside of
        // when the two overlap; exact for sphere/capsule queries and boxes sharing axes, close otherwise.
        public void Minkowski(Shape q, List<Blob> outList)
        {
            if (q.kind == 0)
            {
                if (kind == 2) outList.Add(Blob.Box(c, rot, half, q.r));
                else outList.Add(Blob.Capsule(c - h, c + h, r + q.r));
            }
            else if (q.kind == 1)
            {
                // Against a capsule query, a box target is widened by the segment's extents in the
                // box frame, and a capsule target not parallel to the query is covered by five
                // capsules shifted along the query segment. So unlike PhysX, which tests the exact
                // shapes, this can report a box the query only comes near and miss a narrow graze
                // between two of the shifted positions.
                if (kind == 0) outList.Add(Blob.Capsule(c - q.h, c + q.h, r + q.r));
                else if (kind == 2) outList.Add(Blob.Box(c, rot, half + Geo.Abs(Quaternion.Inverse(rot) * q.h), q.r));
                else if (Vector3.Cross(h, q.h).sqrMagnitude <= 1e-8f * (h.sqrMagnitude * q.h.sqrMagnitude + 1e-12f))
                {
                    var u = h.sqrMagnitude > q.h.sqrMagnitude ? h.normalized : q.h.normalized;
                    var len = h.magnitude + q.h.magnitude;
                    outList.Add(Blob.Capsule(c - u * len, c + u * len, r + q.r));
                }
                else for (int i = 0; i <= 4; i++) { var o = q.h * (i / 2f - 1f); outList.Add(Blob.Capsule(c - h - o, c + h - o, r + q.r)); }
            }
            else
            {
                // Against a box query, a capsule or box target is widened by its extents measured
                // in the query box's frame. When the axes differ, this reports hits and overlaps
                // slightly farther out than PhysX would.
                var inv = Quaternion.Inverse(q.rot);
                if (kind == 0) outList.Add(Blob.Box(c, q.rot, q.half, r));
                else if (kind == 1) outList.Add(Blob.Box(c, q.rot, q.half + Geo.Abs(inv * h), r));
                else
                {
                    var m = Matrix3(inv * rot);
                    var e = new Vector3(
                        Math.Abs(m[0].x) * half.x + Math.Abs(m[1].x) * half.y + Math.Abs(m[2].x) * half.z,
                        Math.Abs(m[0].y) * half.x + Math.Abs(m[1].y) * half.y + Math.Abs(m[2].y) * half.z,
                        Math.Abs(m[0].z) * half.x + Math.Abs(m[1].z) * half.y + Math.Abs(m[2].z) * half.z);
                    outList.Add(Blob.Box(c, q.rot, q.half + e, 0));
                }
            }
        }
    }

    // A capsule (a..b, r) or a rounded box (c, rot, half, r): the sums that queries test a point or a ray against.
    internal struct Blob
    {
        public bool box;
        public Vector3 a, b, half;
        public Quaternion rot;
        public float r;

        public static Blob Capsule(Vector3 a, Vector3 b, float r) => new Blob { a = a, b = b, r = r };
        public static Blob Box(Vector3 c, Quaternion rot, Vector3 half, float r) => new Blob { box = true, a = c, rot = rot, half = half, r = r };

        public bool Contains(Vector3 p)
        {
            const float eps = 1e-5f;
            if (!box) return (p - Geo.ClosestOnSegment(a, b, p)).sqrMagnitude < r * r - eps;
            var q = Quaternion.Inverse(rot) * (p - a);
            var e = new Vector3(Math.Max(Math.Abs(q.x) - half.x, 0), Math.Max(Math.Abs(q.y) - half.y, 0), Math.Max(Math.Abs(q.z) - half.z, 0));
            if (r <= 0) return Math.Abs(q.x) < half.x - eps && Math.Abs(q.y) < half.y - eps && Math.Abs(q.z) < half.z - eps;
            return e.sqrMagnitude < r * r - eps;
        }

        // First entry of the ray o + t d (d unit) with t in [0, max]; n is the outward normal there.
        public bool Ray(Vector3 o, Vector3 d, float max, out float t, out Vector3 n)
        {
            n = Vector3.zero;
            if (!box) return Geo.RayCapsule(o, d, a, b, r, max, out t, out n);
            var inv = Quaternion.Inverse(rot);
            var lo = inv * (o - a); var ld = inv * d;
            bool hit = Geo.RayBox(lo, ld, half, r, max, out t, out var ln);
            if (hit) n = rot * ln;
            return hit;
        }
    }

    internal static class Geo
    {
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a; float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            var oc = o - c; float b = Vector3.Dot(d, oc), cc = oc.sqrMagnitude - r * r, h = b * b - cc;
            t = h < 0 ? -1 : -b - (float)Math.Sqrt(h);
            return h >= 0 && t >= 0;
        }

        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, float max, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity; n = Vector3.zero;
            var ba = b - a; var oa = o - a;
            float baba = ba.sqrMagnitude, bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            if (baba > 1e-12f)
            {
                float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
                float h = k1 * k1 - k2 * k0;
                if (k2 > 1e-9f && h >= 0)
                {
                    float tb = (-k1 - (float)Math.Sqrt(h)) / k2, y = baoa + tb * bard;
                    if (tb >= 0 && y > 0 && y < baba) t = tb;
                }
                if (RaySphere(o, d, b, r, out var tc) && tc < t) t = tc;
            }
            if (RaySphere(o, d, a, r, out var ta) && ta < t) t = ta;
            if (t > max) return false;
            var p = o + d * t;
            n = (p - ClosestOnSegment(a, b, p)).normalized;
            return true;
        }

        // A ray in the box's frame against the box (half) rounded by r: three slabs and twelve edge capsules.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 half, float r, float max, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity; n = Vector3.zero;
            bool any = false;
            for (int i = 0; i < (r > 0 ? 3 : 1); i++)
            {
                var hx = half;
                if (r > 0) hx[i] += r;
                if (RaySlab(o, d, hx, out var ts, out var ns) && ts < t) { t = ts; n = ns; any = true; }
            }
            if (r > 0)
                for (int i = 0; i < 3; i++)
                {
                    int j = (i + 1) % 3, k = (i + 2) % 3;
                    for (int sj = -1; sj <= 1; sj += 2)
                        for (int sk = -1; sk <= 1; sk += 2)
                        {
                            var p0 = Vector3.zero; p0[j] = sj * half[j]; p0[k] = sk * half[k];
                            var p1 = p0; p0[i] = -half[i]; p1[i] = half[i];
                            if (RayCapsule(o, d, p0, p1, r, max, out var tc, out var nc) && tc < t) { t = tc; n = nc; any = true; }
                        }
                }
            return any && t <= max;
        }

        static bool RaySlab(Vector3 o, Vector3 d, Vector3 half, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
            t = 0; n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > half[i]) return false; continue; }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin > tmax || tmin < 0) return false;
            t = tmin; n[axis] = sign;
            return true;
        }
    }
}

// Stand-in for the Bezier Curve Editor asset: a curve of child points with local handles, evaluated as real
// linear/quadratic/cubic Bezier segments, with the arc length approximated by sampling.
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public int resolution = 30;
    public bool close;
    public Color drawColor = Color.white;
    public bool gizmoVisible = true;
    [SerializeField] List<BezierPoint> points = new List<BezierPoint>();

    public int pointCount => points.Count;
    public BezierPoint this[int index] => points[index];

    public float length
    {
        get
        {
            float total = 0;
            for (int i = 0; i < points.Count - 1; i++) total += ApproximateLength(points[i], points[i + 1], resolution);
            if (close && points.Count > 1) total += ApproximateLength(points[points.Count - 1], points[0], resolution);
            return total;
        }
    }

    public BezierPoint AddPointAt(Vector3 position)
    {
        var go = new GameObject("Point " + points.Count);
        go.transform.parent = transform;
        go.transform.position = position;
        var p = go.AddComponent<BezierPoint>();
        p.curve = this;
        points.Add(p);
        return p;
    }

    public Vector3 GetPointAt(float t)
    {
        if (t <= 0) return points[0].position;
        if (t >= 1) return points[points.Count - 1].position;
        float total = length, done = 0, part = 0;
        BezierPoint p1 = null, p2 = null;
        for (int i = 0; i < points.Count - 1; i++)
        {
            part = ApproximateLength(points[i], points[i + 1], 10) / total;
            if (done + part > t) { p1 = points[i]; p2 = points[i + 1]; break; }
            done += part;
        }
        if (p1 == null)
        {
            if (!close) return points[points.Count - 1].position;
            p1 = points[points.Count - 1]; p2 = points[0];
            part = ApproximateLength(p1, p2, 10) / total;
        }
        return GetPoint(p1, p2, part > 0 ? (t - done) / part : 0);
    }

    public static Vector3 GetPoint(BezierPoint p1, BezierPoint p2, float t)
    {
        if (p1.handle2 != Vector3.zero)
            return p2.handle1 != Vector3.zero
                ? GetCubicCurvePoint(p1.position, p1.globalHandle2, p2.globalHandle1, p2.position, t)
                : GetQuadraticCurvePoint(p1.position, p1.globalHandle2, p2.position, t);
        if (p2.handle1 != Vector3.zero) return GetQuadraticCurvePoint(p1.position, p2.globalHandle1, p2.position, t);
        return Vector3.Lerp(p1.position, p2.position, t);
    }

    public static Vector3 GetCubicCurvePoint(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1 - t;
        return u * u * u * p1 + 3 * u * u * t * p2 + 3 * u * t * t * p3 + t * t * t * p4;
    }

    public static Vector3 GetQuadraticCurvePoint(Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float u = 1 - t;
        return u * u * p1 + 2 * u * t * p2 + t * t * p3;
    }

    public static float ApproximateLength(BezierPoint p1, BezierPoint p2, int resolution = 10)
    {
        float total = 0;
        Vector3 last = p1.position;
        for (int i = 1; i <= resolution; i++)
        {
            var cur = GetPoint(p1, p2, i / (float)resolution);
            total += (cur - last).magnitude;
            last = cur;
        }
        return total;
    }
}

public class BezierPoint : MonoBehaviour
{
    public enum HandleStyle { Connected, Broken, None }

    public BezierCurve curve;
    public HandleStyle handleStyle;
    [SerializeField] Vector3 _handle1, _handle2;

    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Vector3 localPosition { get => transform.localPosition; set => transform.localPosition = value; }

    public Vector3 handle1
    {
        get => _handle1;
        set { _handle1 = value; if (handleStyle == HandleStyle.None) _handle1 = Vector3.zero; else if (handleStyle == HandleStyle.Connected) _handle2 = -value; }
    }
    public Vector3 handle2
    {
        get => _handle2;
        set { _handle2 = value; if (handleStyle == HandleStyle.None) _handle2 = Vector3.zero; else if (handleStyle == HandleStyle.Connected) _handle1 = -value; }
    }
    public Vector3 globalHandle1 { get => transform.TransformPoint(handle1); set => handle1 = transform.InverseTransformPoint(value); }
    public Vector3 globalHandle2 { get => transform.TransformPoint(handle2); set => handle2 = transform.InverseTransformPoint(value); }
}

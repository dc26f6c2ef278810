// Stand-in for the Math3d utility script: line intersection, projection on a plane and angle normalising, computed for real.
using UnityEngine;

public static class Math3d
{
    public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
    {
        Vector3 lineVec3 = linePoint2 - linePoint1;
        Vector3 cross12 = Vector3.Cross(lineVec1, lineVec2);
        Vector3 cross32 = Vector3.Cross(lineVec3, lineVec2);
        float planarFactor = Vector3.Dot(lineVec3, cross12);
        if (Mathf.Abs(planarFactor) < 0.0001f && cross12.sqrMagnitude > 0.0001f)
        {
            intersection = linePoint1 + lineVec1 * (Vector3.Dot(cross32, cross12) / cross12.sqrMagnitude);
            return true;
        }
        intersection = Vector3.zero;
        return false;
    }

    public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector) => vector - Vector3.Dot(vector, planeNormal) * planeNormal;

    public static float NormalizedDegAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f) angle -= 360f;
        else if (angle < -180f) angle += 360f;
        return angle;
    }
}

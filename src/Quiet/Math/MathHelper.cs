/*
 * Projects a point onto a plane in two ways: by subtracting its signed distance along a Plane's
 * normal, or by projecting its offset from a known plane point. Both give the closest point on the
 * plane.
 */
using UnityEngine;

namespace Quiet.Math
{
    /// <summary>
    /// 几何辅助类
    /// </summary>
    public static class MathHelper
    {
        public static Vector3 ProjectPointOnPlane(Vector3 point, Plane plane)
        {
            float distance = plane.GetDistanceToPoint(point);
            return point - distance * plane.normal;
        }

        public static Vector3 ProjectPointOnPlane(Vector3 point, Vector3 planePoint, Vector3 planeNormal)
        {
            Vector3 v = point - planePoint;
            Vector3 vDot = Vector3.ProjectOnPlane(v, planeNormal);

            return planePoint + vDot;
        }

    }
}

/*
 * Caches the world-space geometry of one face of a climbable object's box collider: its center,
 * normal, four corners, and left and right limits inset from the top corners. The constructor
 * reads the collider and transform, then calls calculateTransform, which recomputes only when the
 * collider bounds or the rotation changed since the last call.
 */
using NoBoilerplate;
using UnityEngine;
using Utility;

namespace TorsaRa
{
    public class LinkClimbableHelper
    {
        public ClimbableObject cliObj { get; private set; }

        public Vector3[] verts = new Vector3[4];

        public Vector3 leftLimit;
        public Vector3 rightLimit;
        
        public BoxCollider boxCollider { get; private set; }
        public Transform transform { get; private set; }

        public Vector3 center { get; private set; }
        public Vector3 normal { get; private set; }

        /// <summary>
        /// Shared by all instances, this is how far each limit is moved in from its top corner
        /// toward the other.
        /// </summary>
        public static float climbableEdgeSideOffset;

        private Bounds bounds = new Bounds();
        private Quaternion rotation = new Quaternion();
        
        
        public LinkClimbableHelper(ClimbableObject co )
        {
            cliObj = co;

            boxCollider = cliObj.gameObject.GetComponent<BoxCollider>();
            transform = cliObj.transform;

            calculateTransform();
        }

        public void calculateTransform()
        {
            // new Quaternion() never equals a unit rotation, so the first call always recomputes.
            if (bounds != boxCollider.bounds || rotation != transform.rotation)
            {
                // The face center is half the collider depth along local +z.
                center = transform.TransformPoint(boxCollider.center + Vector3.forward * boxCollider.size.z * 0.5f);
                normal = -transform.forward;

                Vector3 right = transform.TransformVector(Vector3.right * boxCollider.size.x * 0.5f);
                Vector3 up = transform.TransformVector(Vector3.up * boxCollider.size.y * 0.5f);

                // Corner order: top-left, top-right, bottom-right, bottom-left.
                verts[0] = center - right + up;
                verts[1] = center + right + up;
                verts[2] = center + right - up;
                verts[3] = center - right - up;

                leftLimit = verts[0] + right.normalized * climbableEdgeSideOffset;
                rightLimit = verts[1] - right.normalized * climbableEdgeSideOffset;

                bounds = boxCollider.bounds;
                rotation = transform.rotation;
            }
        }
    }
}

/*
 * Casts one ray, sphere or capsule from its own transform and draws the result as gizmos, also in
 * edit mode. direction sets the transform rotation (world or local, per isWorld).
 * resetRayDirection rebuilds the ray and the capsule end points before each detect, and on every
 * FixedUpdate while the detector is visible. detect runs the cast chosen by type, optionally
 * keeping the RaycastHit, and marks the detector active so that the next OnDrawGizmos draws it
 * once. The owning DetectorSet indexes detectors by name and unmaps this one on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public enum DetectorPhysicsType
{
    Ray, Sphere, Capsule  
}

[System.Serializable]
[ExecuteInEditMode]
public class DetectorPhysics : MonoBehaviour
{
    public DetectorSet detectorSet;
    /// <summary>
    /// Guids of the DetectorGroup entries this detector belongs to; DetectorSet uses them for group
    /// lists and visibility.
    /// </summary>
    public List<string> groupIds = new List<string>(1);

    public DetectorPhysicsType type;

    /// <summary>
    /// Setting true immediately reapplies direction as a world rotation.
    /// </summary>
    public bool isWorld { get { return _isWorld; } set { _isWorld = value; if (_isWorld) resetRayDirection(); } }
    [SerializeField]
    private bool _isWorld;
    private Vector3 point1;
    private Vector3 point2;

    public Color normalColor = Color.green;
    public Color hitColor = Color.red;

    public bool inheritGroupColor = true;
    public bool visible = true;
    public float radius = 0.5f;
    public float height = 2f;
    public Vector3 direction = Vector3.forward;
    public float maxDistance = Mathf.Infinity;
    /// <summary>
    /// Every layer except layer 2.
    /// </summary>
    public LayerMask layerMask = ~(1 << 2);
    public QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.Ignore;

    //gizmos
    private bool active;

    //result and hit
    public RaycastHit hitInfo { get; private set; }
    /// <summary>
    /// Buffer for the out parameter; hitInfo changes only on a hit with detail, so it otherwise
    /// keeps the previous hit.
    /// </summary>
    private RaycastHit info = new RaycastHit();
    private bool hit;
    private bool hasDetail;

    public Ray ray { get; private set; }

    private DetectorPhysics()
    {
        ray = new Ray();
    }

    public void resetRayDirection()
    {
        Quaternion rotation = Quaternion.LookRotation(direction);

        if (isWorld)
        {
            transform.rotation = rotation;

            //points
            point1 = transform.position + Vector3.up * (height - radius * 2) * 0.5f;
            point2 = transform.position - Vector3.up * (height - radius * 2) * 0.5f;
        }
        else
        {
            transform.localRotation = rotation;

            //points
            point1 = transform.position + transform.up * (height - radius * 2) * 0.5f;
            point2 = transform.position - transform.up * (height - radius * 2) * 0.5f;
        }

        // After the rotation, transform.forward points along direction.
        ray = new Ray(transform.position, transform.forward);
    }

    public bool detect(bool retrieveHitInfo = false)
    {
        // Refreshes first so the cast uses the current transform.
        resetRayDirection();

        hit = false;
        hasDetail = false;

        // Only this branch uses the overloads with an out RaycastHit; the other only reports
        // whether something was hit.
        if (retrieveHitInfo)
        {
            switch (type)
            {
                case DetectorPhysicsType.Ray:
                    hit = Physics.Raycast(ray, out info, maxDistance, layerMask, queryTriggerInteraction);
                    break;
                case DetectorPhysicsType.Sphere:
                    hit = Physics.SphereCast(ray, radius, out info, maxDistance, layerMask, queryTriggerInteraction);
                    break;
                case DetectorPhysicsType.Capsule:
                    hit = Physics.CapsuleCast(point1, point2, radius, ray.direction, out info, maxDistance, layerMask, queryTriggerInteraction);
                    break;
            }

            if (hit)
            {
                hitInfo = info;
                hasDetail = true;
            }
        }
        else
        {
            switch (type)
            {
                case DetectorPhysicsType.Ray:
                    hit = Physics.Raycast(ray, maxDistance, layerMask, queryTriggerInteraction);
                    break;
                case DetectorPhysicsType.Sphere:
                    hit = Physics.SphereCast(ray, radius, maxDistance, layerMask, queryTriggerInteraction);
                    break;
                case DetectorPhysicsType.Capsule:
                    hit = Physics.CapsuleCast(point1, point2, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
                    break;
            }
        }

        // Consumed by the next OnDrawGizmos, which clears it, so only a detect since the last draw
        // is shown.
        active = true;
        return hit;
    }

    void FixedUpdate()
    {
        if (visible)
        {
            resetRayDirection();
        }
    }

    private void OnDrawGizmos()
    {
        if (active && visible)
        {
            // An infinite maxDistance is drawn as 1000 units.
            float magnitude = maxDistance > 1000f ? 1000f : maxDistance;
            Vector3 vector = ray.direction * magnitude;

            if (hit)
            {
                Gizmos.color = hitColor;

                if (hasDetail)
                {
                    // With hit detail the ray is cut at the hit distance and the cast shape is
                    // drawn there.
                    vector = ray.direction * hitInfo.distance;
                    if (type == DetectorPhysicsType.Sphere)
                    {
                        Gizmos.DrawWireSphere(ray.origin + vector, radius);
                    }
                    else if (type == DetectorPhysicsType.Capsule)
                    {
                        Gizmos.DrawWireSphere(point1 + vector, radius);
                        Gizmos.DrawWireSphere(point2 + vector, radius);
                        Gizmos.DrawLine(point1 + vector, point2 + vector);
                    }
                }
            }
            else
            {
                Gizmos.color = normalColor;
            }

            Gizmos.DrawRay(ray.origin, vector);
        }

        active = false;
    }

    private void OnDestroy()
    {
        // Passing null only removes this name's entry from the set.
        detectorSet.remapDetector(this.name, null);
    }

}

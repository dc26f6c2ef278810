/*
 * Casts a sphere along this object's forward axis against layerMask, ignoring triggers. It stores
 * whether anything was hit, and which object, in PlayerConst's static fields; a miss clears both.
 * Callers read those fields after calling StickRaycastDetect.
 */
using UnityEngine;

public class StickSwordDownDetect : MonoBehaviour {

    [SerializeField] LayerMask layerMask;
    [SerializeField] float radius;
    [SerializeField] float maxDistance;

    public void StickRaycastDetect()
    {
        RaycastHit stickHitInfo;
        if (Physics.SphereCast(transform.position, radius, transform.forward, out stickHitInfo, maxDistance, layerMask, QueryTriggerInteraction.Ignore))
        {
            PlayerConst.rCanStickDown = true;
            PlayerConst.rStickDownGameObject = stickHitInfo.collider.gameObject;
        }
        else
        {
            PlayerConst.rCanStickDown = false;
            PlayerConst.rStickDownGameObject = null;
        }
    }
}

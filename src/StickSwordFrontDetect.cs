/*
 * Casts a sphere along this object's forward axis against layerMask, ignoring triggers. It stores
 * the hit flag, the hit object and the hit distance in PlayerConst's static fields for readers
 * after StickRaycastDetect.
 */
using UnityEngine;

public class StickSwordFrontDetect : MonoBehaviour {

    [SerializeField] LayerMask layerMask;
    [SerializeField] float radius;
    [SerializeField] float maxDistance;
    public void StickRaycastDetect()
    {
        RaycastHit stickHitInfo;
        if (Physics.SphereCast(transform.position, radius, transform.forward, out stickHitInfo, maxDistance, layerMask, QueryTriggerInteraction.Ignore))
        {
            PlayerConst.rCanStickFront = true;
            PlayerConst.rStickFrontGameObject = stickHitInfo.collider.gameObject;
            PlayerConst.rDistanceOffset = stickHitInfo.distance;
        }
        else
        {
            PlayerConst.rCanStickFront = false;
            PlayerConst.rStickFrontGameObject = null;
            // On a miss the offset becomes 100 rather than a hit distance; rCanStickFront tells
            // the two cases apart.
            PlayerConst.rDistanceOffset = 100;
        }
    }

}

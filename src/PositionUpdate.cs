/*
 * Every physics step while AimPoint is active, copies its position onto this object, and its
 * rotation too when AdjustRotation is set.
 */
using UnityEngine;

public class PositionUpdate : MonoBehaviour {

    [SerializeField] Transform AimPoint;
    [SerializeField] bool AdjustRotation = true;

    void FixedUpdate()
    {
        if (AimPoint != null && AimPoint.gameObject.activeInHierarchy)
        {

            transform.position = AimPoint.position;
            if (AdjustRotation)
            { transform.rotation = AimPoint.rotation; }

        }
    }
}

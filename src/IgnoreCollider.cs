/*
 * Tells the physics engine to skip collisions between two sets of colliders by calling
 * Physics.IgnoreCollision for every pair. It runs on enable unless manualEnableIgnore is set; in
 * that case a caller supplies the others through SetOthers or OtherCollider and then calls
 * ProcessIgnore. With checkSelf, this object's own colliders are paired as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IgnoreCollider : MonoBehaviour {

    #region Serialize Field
    [SerializeField]
    bool checkSelf;
    [SerializeField]
    bool manualEnableIgnore;
    [SerializeField]
    Collider[] oneColliders;
    [SerializeField]
    Collider[] otherColliders;
    #endregion

    public Collider[] OtherCollider { get { return otherColliders; } set { otherColliders = value; } }

    void OnEnable()
    {
        if (!manualEnableIgnore)
        {
            ProcessIgnore();
        }
    }
    
    public void SetOthers(Collider[] collider)
    {
        this.otherColliders = collider;
    }
    public void ProcessIgnore()
    {
        if (checkSelf)
        {
            var selfColliders = this.GetComponents<Collider>();
            Ignore(selfColliders, otherColliders);
        }
        Ignore(oneColliders, otherColliders);
    }
    /// <summary>
    /// Each collider in one is paired with each one in two, so 3 and 4 colliders make 12 calls.
    /// </summary>
    void Ignore(Collider[] one, IEnumerable<Collider> two)
    {
        foreach (var a in one)
        {
            foreach (var b in two)
            {
                Physics.IgnoreCollision(a, b);
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// A set of rigidbody constraints that can be assigned to Rigidbody.constraints.
/// </summary>
public struct ConstraintsUnite
{
    public RigidbodyConstraints constraints;

    public static implicit operator RigidbodyConstraints(ConstraintsUnite cu)
    {
        return cu.constraints;
    }
}

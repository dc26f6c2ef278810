/*
 * Base for things the player can climb and jump between. It exposes this transform's forward,
 * right and up axes, and leaves catch points, the next object in a jump direction, jump catching
 * and the type to subclasses.
 */
using UnityEngine;

public abstract class ClimbableObject : MonoBehaviour, IClimbable {
    public Vector3 mForwardDirection {
        get { return transform.forward; }
    }

    public Vector3 RightDirection {
        get { return transform.right; }
    }

    public Vector3 UpDirection {
        get { return transform.up; }
    }

    public abstract Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position);

    public abstract ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position);

    public abstract bool checkCanCatchMeWithJumping(JumpFromDirection fromDirection, Vector3 playerPos);

    public abstract ClimbableObjectType getType();
}

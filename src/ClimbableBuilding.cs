/*
 * Base for climbable buildings. Climb-up and climb-down points are kept as local offsets and
 * turned into world positions through this transform. The climb checks answer false unless a
 * subclass overrides them. Unity's OnDrawGizmos draws those points as red and green spheres, then
 * calls the lowercase onDrawGizmos hook for subclass extras.
 */
using UnityEngine;

/* 抽象意义的 ***危险*** 建筑物
 * Use 的时候，要先判断，在进行PlayerControl 的访问，
 */
public abstract class ClimbableBuilding : MonoBehaviour {
    public Vector3 climbUpPosLocal;
    public Vector3 climbDownPosLocal;
	public float gizmosSphereRadius;
	public abstract ClimbableBuildingType getType();

	public virtual bool checkIfCanClimbUp(Transform player) {
		return false;
	}

	public virtual bool checkIfCanClimbDown(Transform player) {
		return false;
	}

	public virtual bool checkIfReachTop(Transform player) {
		return false;
	}

	public virtual bool checkIfReachBottom(Transform player) {
		return false;
	}

    public virtual void onDrawGizmos() {}

    public virtual Vector3 climbUpPos
    {
        get
        {
            return transform.TransformPoint(climbUpPosLocal);
        }
    }

    public virtual Vector3 climbDownPos
    {
        get
        {
            return transform.TransformPoint(climbDownPosLocal);
        }
    }

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(climbUpPos, gizmosSphereRadius);
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(climbDownPos, gizmosSphereRadius);

		onDrawGizmos();
	}
}

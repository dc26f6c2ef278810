/*
 * Pipe building whose climb-up point is startTransform's local position, which the base class
 * reads through this transform.
 */
using UnityEngine;

public class ClimbablePipe : ClimbableBuilding {
	public Transform topTransform;
	public Transform endTransform;
	public Transform startTransform;
	private float mEndPositionY;

	public Vector3 endClimbDownPosition {
		get;
		set;
	}

	public float climbUpHeight {
		get;
		set;
	}

	void Start() {
        float scaleZ;
        // Example: top at 10, end at 4 and a local Z scale of 2 put mEndPositionY at 10 - 3 = 7;
        // the gizmo shows it only in play mode, after Start has run.
        scaleZ = (topTransform.position.y - endTransform.position.y) / transform.localScale.z;
        mEndPositionY = topTransform.position.y - scaleZ;

        climbUpPosLocal = startTransform.localPosition;
    }

	public override ClimbableBuildingType getType() {
		return ClimbableBuildingType.Pipe;
	}

	public override void onDrawGizmos() {
		base.onDrawGizmos();
		if(!Application.isPlaying)
			return;
		Gizmos.DrawSphere(new Vector3(transform.position.x, mEndPositionY, transform.position.z), gizmosSphereRadius);
	}
}

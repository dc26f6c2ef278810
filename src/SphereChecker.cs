/*
 * Sphere test centred on the attached transform's position, with no local offset, scale or
 * rotation involved. It does not override the cast methods, so those return false.
 */
using UnityEngine;

public class SphereChecker : PhysicsChecker
{
	private float radius;

	public SphereChecker(PhysicsCheckerData data)
	{
		SetCheckerData(data);
	}

	public SphereChecker(Transform attachedTransform, float radius, int raycastLayer = Physics.DefaultRaycastLayers)
          :base(attachedTransform, raycastLayer)
	{
		this.attachedTransform = attachedTransform;
		this.radius = radius;
		this.RaycastLayer = raycastLayer;
	}

	public void SetCheckerData(PhysicsCheckerData data)
	{
		// Only the transform, mask and radius are copied; the data's LocalCenter is not used by
		// this shape.
		attachedTransform = data.AttachTransform;		
		RaycastLayer = data.RecastLayer;		
		radius = data.Radius;
	}

	public override bool CheckOverlap()
	{
		return CheckOverlap(RaycastLayer);
	}

	public override bool CheckOverlap(int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.CheckSphere(attachedTransform.position, radius, layerMask);
	}

	public override bool Contains(Vector3 point)
	{
		float distance = Vector3.Distance(attachedTransform.position, point);
		// The comparison is strict: with radius 1, a point exactly 1 away is not contained.
		return radius > distance;
	}

	public override Collider[] GetOverlapColliders()
	{
		return GetOverlapColliders(RaycastLayer);
	}

	public override Collider[] GetOverlapColliders(int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.OverlapSphere(attachedTransform.position, radius, layerMask);
	}

}

/*
 * Abstract shape around an attached transform, used for point containment, overlap tests and
 * optional casts, with a stored layer mask for the parameterless overloads. Subclasses supply the
 * shape, and the cast methods default to reporting no hit.
 */
using UnityEngine;

public abstract class PhysicsChecker 
{	
	public int RaycastLayer {get; set;}
	protected Transform attachedTransform;

	public PhysicsChecker(){}

	public PhysicsChecker(Transform attachedTransform, int raycastLayer = Physics.DefaultRaycastLayers)
	{
		this.attachedTransform = attachedTransform;
		this.RaycastLayer = raycastLayer;
	}

	public abstract bool Contains(Vector3 point);

	public abstract bool CheckOverlap();

	public abstract bool CheckOverlap(int layerMask);


	public abstract Collider[] GetOverlapColliders();

	public abstract Collider[] GetOverlapColliders(int layerMask);


	/// <summary>
	/// Returns false unless overridden, so a shape without a cast override, such as SphereChecker,
	/// never reports a hit.
	/// </summary>
	public virtual bool CheckCast(Vector3 position, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		return false;
	}

	public virtual bool Cast(Vector3 position, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		hitInfo = default(RaycastHit);
		return false;
	}
}

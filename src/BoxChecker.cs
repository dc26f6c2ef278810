/*
 * Oriented box test built on Unity's physics queries: the box is centred at a local offset on an
 * attached transform, rotates with it, and is sized in world units. Settings come from a
 * PhysicsCheckerData, a BoxCollider or explicit values, and every overlap or cast query uses size
 * / 2 as half extents, so a size of (2, 4, 2) gives (1, 2, 1).
 */
using UnityEngine;

public class BoxChecker : PhysicsChecker
{

	private Vector3 localCenter;
	private Vector3 size;
	private Bounds bounds;

	public BoxChecker(PhysicsCheckerData data)
	{
		SetCheckerData(data);
	}

	/// <summary>
	/// Takes the collider's own transform, local center and size, so the checker mirrors that
	/// collider's placement.
	/// </summary>
	public BoxChecker(BoxCollider boxCollder, int recastLayer)
		:this(boxCollder.transform, boxCollder.center, boxCollder.size, recastLayer)
	{

	}

	public BoxChecker(Transform attachedTransform, Vector3 localCenter, Vector3 size, int recastLayer)
	{
		this.attachedTransform = attachedTransform;
		this.localCenter = localCenter;
		this.size = size;
		this.RaycastLayer = recastLayer;
		bounds = new Bounds();
		bounds.size = this.size;
	}

	private Vector3 BoxCenter
	{
		get 
		{
			// TransformPoint applies the transform's position, rotation and scale to the offset on
			// each read, so the centre follows the object as it moves.
			return attachedTransform.TransformPoint(localCenter);
		}
	}

	public void SetCheckerData(PhysicsCheckerData data)
	{
		attachedTransform = data.AttachTransform;		
		RaycastLayer = data.RecastLayer;
		size = data.Size;
		localCenter = data.LocalCenter;
		bounds = new Bounds();
		bounds.size = data.Size;
	}

	public override bool CheckOverlap()
	{
		// A bare CheckOverlap() call binds to this parameterless overload rather than the one with
		// an optional argument, so the stored RaycastLayer applies.
		return CheckOverlap(RaycastLayer);
	}

	public override bool CheckOverlap(int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.CheckBox(BoxCenter, size / 2f, attachedTransform.rotation, layerMask);
	}

	/// <summary>
	/// 使用Inverse实现将点转换到局部空间比较，Algorithm出自：https://hub.packtpub.com/creating-advanced-gameplay-mechanics-colliders-unity-5-tutorial/
	/// </summary>
	public override bool Contains(Vector3 point)
	{
		//将点的坐标转到SpaceTransform的格式再比较，Algorithm出自：http://wiki.unity3d.com/index.php/Closest_Point_to_Arbitrary_Box
		Vector3 p = point - attachedTransform.position;
		// Undoing the rotation about the transform's pivot puts the point into a frame aligned
		// with the box axes, where the axis-aligned Bounds test works.
		Vector3 d = Quaternion.Inverse(attachedTransform.rotation) * p;
		Vector3 localPosition = attachedTransform.position + d;
		// The box centre is rotated into that same frame so both sides of the comparison agree.
		bounds.center = attachedTransform.position + Quaternion.Inverse(attachedTransform.rotation) * (BoxCenter - attachedTransform.position);
		return bounds.Contains(localPosition);
	}

	public override Collider[] GetOverlapColliders()
	{
		return GetOverlapColliders(RaycastLayer);
	}

	public override Collider[] GetOverlapColliders(int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.OverlapBox(BoxCenter, size / 2f, attachedTransform.rotation, layerMask);
	}

	/// <summary>
	/// The cast starts from the given position, not from the box centre, but keeps the attached
	/// rotation.
	/// </summary>
	public override bool CheckCast(Vector3 position, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.BoxCast(position, size / 2f, direction, attachedTransform.rotation, maxDistance, layerMask);
	}

	public override bool Cast(Vector3 position, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		return Physics.BoxCast(position, size / 2f, direction, out hitInfo, attachedTransform.rotation, maxDistance, layerMask);
	}
}

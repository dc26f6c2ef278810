/*
 * Blends an object's position and rotation toward a target pose by weight. It captures the
 * starting pose on enable and restores the local position on disable. apply runs from both
 * LateUpdate and FixedUpdate.
 */
using UnityEngine;

public class OverrideTransform : MonoBehaviour {
	
	public Vector3 targetPosition; 
	public Quaternion targetRotation; 
	
	private Vector3 sourcePosition; 
	private Quaternion sourceRotation; 
	
	public bool StickOnEnable = true;
	public bool usePosition = true;
	public bool useRotation = true;
	public bool localSource = true;
	public bool localTarget = false;
	
	public float weight = 0;
	
	void OnEnable() {
		
		if (usePosition) {
			
			sourcePosition = transform.localPosition;
			// Zero counts as unset.
			if (targetPosition == Vector3.zero) {
				
				targetPosition = transform.position;
			}
		}
		
		if (useRotation) {
			
			// An identity rotation is treated as unset, so the current world rotation becomes the
			// target.
			if (targetRotation.eulerAngles == Quaternion.identity.eulerAngles) {
				
				targetRotation = transform.rotation;
			}
		}
	}
	
	void OnDisable() {
		
		// Resetting the targets here makes the next OnEnable capture fresh ones.
		targetPosition = Vector3.zero; 
		targetRotation = Quaternion.identity;
		
		if (usePosition) {
			
			transform.localPosition = sourcePosition;
		}
	}
	
	void Start () {
		
	}
	
	void LateUpdate () {
		
		apply();
	}
	
	void FixedUpdate() {
		
		apply();
	}
	
	public void apply() {
		
		if (usePosition) {
			
			// The source is stored in parent space and converted on each call, so this line needs
			// a parent. Weight 0 gives the source, 1 the target and 0.5 the midpoint.
			transform.position = Vector3.Lerp (transform.parent.TransformPoint(sourcePosition), targetPosition, weight);
		}
		
		if (useRotation) {
			
			// This blends from the current rotation, so with weight 0.5 each call roughly halves
			// the remaining gap rather than holding a fixed blend.
			transform.rotation = Quaternion.Lerp (transform.rotation, targetRotation, weight);
		}
	}
}

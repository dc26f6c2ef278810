/*
 * Logs an object's size along each axis once in Start, taken either from its mesh bounds or from
 * its collider bounds as checkType selects.
 */
using UnityEngine;

public enum CheckType
{
	meshFilter, collider
}

public class CheckBounds : MonoBehaviour
{
    public CheckType checkType;
	float sizeX;
	float sizeY;
	float sizeZ;

	// Use this for initialization
	void Start ()
	{
		switch (this.checkType)
		{
		case CheckType.meshFilter:
			Mesh mesh = this.gameObject.GetComponent<MeshFilter> ().mesh;
			// Mesh bounds are in local space, so each axis is scaled by localScale only; parent
			// scale and rotation are not applied.
			sizeX = mesh.bounds.size.x * transform.localScale.x;
			sizeY = mesh.bounds.size.y * transform.localScale.y;
			sizeZ = mesh.bounds.size.z * transform.localScale.z;
			Debug.Log ("MeshFilter Size: "
			+ "X" + sizeX
			+ " Y" + sizeY
			+ " Z" + sizeZ);
			break;
		case CheckType.collider:
			// Collider.bounds is already a world-space axis-aligned box, so no scaling is applied
			// here.
			Bounds bounds = this.gameObject.GetComponent<Collider> ().bounds;
			this.sizeX = bounds.size.x;
			this.sizeY = bounds.size.y;
			this.sizeZ = bounds.size.z;
			Debug.Log ("Collider Size: "
			+ "X" + sizeX
			+ " Y" + sizeY
			+ " Z" + sizeZ);
			break;
		}


	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}

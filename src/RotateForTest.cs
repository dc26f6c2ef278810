/*
 * Test motion: spins or orbits the object about the pivot's up axis at angularSpeed degrees per
 * second, then moves it forward at linearSpeed.
 */
using UnityEngine;

public class RotateForTest : MonoBehaviour {
	
	public Transform pivot;
	public float angularSpeed;
	public float linearSpeed;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Quaternion rotation = Quaternion.AngleAxis(angularSpeed*Time.deltaTime,pivot.transform.up);
		// An object that is its own pivot spins in place, while orbiting changes position but not
		// rotation.
		if(pivot==transform)
		{
			transform.rotation = rotation * transform.rotation;
		}
		else
		{
			Vector3 dir = transform.position - pivot.transform.position;
			dir = rotation * dir;
			transform.position = pivot.transform.position + dir;
		}
		
		transform.position+=transform.forward * linearSpeed * Time.deltaTime;
	}
}

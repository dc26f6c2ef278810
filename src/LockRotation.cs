/*
 * Every physics step overwrites the rotation with the inspector's Euler angles, in world or parent
 * space as IsWorld selects.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour {

    [SerializeField]
    bool IsWorld;
    [SerializeField]
    float rotX;
    [SerializeField]
    float rotY;
    [SerializeField]
    float rotZ;
	Vector3 lockRot;

	// Use this for initialization
	void Start () {
        // Angles are read only once, here.
        lockRot = new Vector3(rotX, rotY, rotZ);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        if (IsWorld)
        {
            transform.eulerAngles = lockRot;
        }
        else
        {
            transform.localEulerAngles = lockRot;
        }
    }
}

using UnityEngine;

public class BoxPusherUpdate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate()
    {
        // Follows the player's left hand each physics step, so the object's position matches the
        // hand as of the last physics step.
        transform.position = Const.playerGlobalVariableAgent.LeftHand.position;
    }
}

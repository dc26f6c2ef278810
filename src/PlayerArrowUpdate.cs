/*
 * Copies ArrowGeneratePoint's position and rotation onto this object in every LateUpdate.
 */
using UnityEngine;

public class PlayerArrowUpdate : MonoBehaviour {

	void LateUpdate () {
        transform.position = Const.playerGlobalVariableAgent.ArrowGeneratePoint.position;
        transform.rotation = Const.playerGlobalVariableAgent.ArrowGeneratePoint.rotation;
    }
}

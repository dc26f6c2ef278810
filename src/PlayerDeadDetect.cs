/*
 * When an object tagged Player enters this trigger, the component sets a named bool on the
 * HitDetect FSM and, if a dead sound is assigned, posts that sound and one shared event.
 */
using UnityEngine;

public class PlayerDeadDetect : MonoBehaviour
{
    [SerializeField] private PlayMakerFSM HitDetect;
    [SerializeField] private AkEvent DeadSound;
    [SerializeField] private string VARIABLES_NAME = "IsFall";

    private readonly string TAG_PLAYER = "Player";

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_PLAYER)
        {
            HitDetect.FsmVariables.GetFsmBool(VARIABLES_NAME).Value = true;
            // Both events are gated on DeadSound, so leaving it unassigned also skips the shared
            // event at index 45.
            if (DeadSound != null)
            {
                Const.playerGlobalVariableAgent.RYL_HandleEvent(DeadSound);
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[45]);
            }
        }
    }
}

/*
 * Passes any Bean-tagged object touching this trigger to the energy vessel FSM's bean variable,
 * then sends the collect event so the FSM handles it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BeanCollectDetect : MonoBehaviour
{
    private readonly string TAG_BEAN = "Bean";
    private readonly string NAME_BEAN = "光豆";
    private readonly string EVENT_BEANCOLLECT = "光豆收集";

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_BEAN)
        {
            Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmGameObject(NAME_BEAN).Value = other.gameObject;
            Const.playerGlobalVariableAgent.EnergyVesselFSM.SendEvent(EVENT_BEANCOLLECT);
        }
    }
}

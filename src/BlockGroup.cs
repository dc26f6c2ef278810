/*
 * On entry, puts AimPoint into PlayMaker's static event data before sending "Enter" to targetFSM,
 * so the FSM can read it on that event; exit does nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BlockGroup : FunctionBlock
{
	private const string strEnter = "Enter";

    public PlayMakerFSM targetFSM;

    public override void BlockEnter()
    {
        Fsm.EventData.GameObjectData = AimPoint;
        targetFSM.SendEvent(strEnter);
    }

    public override void BlockExit()
    {      
    }
}

/*
 * PlayMaker action that sends "pass FSM" when its FSMController is finished and "reset FSM"
 * otherwise. This lets the FSM skip sections that are already complete or restart them.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.Logic)]
public class LoadAction : FsmStateAction
{
    public FSMController controller;
    public FsmBool hasResetTransition = new FsmBool();
    public FsmBool hasPassTransition = new FsmBool();

    public LoadAction ()
    {
        hasResetTransition.Value = true;
        hasPassTransition.Value = true;
    }

    public override void OnEnter()
    {
        // Falls back to the owner's FSMController; if there is none, no event is sent at all.
        if (controller == null) {
            controller = Owner.GetComponent<FSMController>();
        }

        if (controller == null) {
            return;
        }

        if (controller.finished) {
            Fsm.Event("pass FSM");
        }
        else {
            Fsm.Event("reset FSM");
            
        }
    }
}

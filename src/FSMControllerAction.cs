/*
 * PlayMaker action that, on entering its state, links the FSMController held in childFSM to this
 * action's owning PlayMakerFSM. The child later calls FinishWithEvent, which sends finishEvent to
 * this FSM if one is set and then finishes the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.Logic)]
public class FSMControllerAction : FsmStateAction, IFinishWithEvent
{
    [ObjectType(typeof(FSMController))]
    public FsmObject childFSM;

    public FSMController target {
        get {
            return (FSMController)childFSM.Value;
        }        
    }

    [UIHint(UIHint.FsmEvent)]
    public FsmEvent finishEvent;

    public override void OnEnter()
    {
        FSMController controller = (FSMController)childFSM.Value;
        controller.linkParentFSM(Fsm.FsmComponent);
    }

    public void FinishWithEvent() {
        if (finishEvent != null) {
            Debug.Log("finish with event:" + finishEvent.Name);
            // The event is sent before Finish, so it reaches the FSM while this action is still
            // running.
            Fsm.Event(finishEvent);
        } 

        Finish();
    }
}

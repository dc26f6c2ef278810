/*
 * Wraps a PlayMakerFSM so it can run as a child of a parent FSM. linkParentFSM records the
 * parent's active action. Update then watches this FSM until it reaches returnStateName, or until
 * it finishes when no return state is set, and calls FinishWithEvent on that action once. The
 * finished flag stops any further checks. startWithState moves the FSM to a named state and, if
 * the move succeeds, calls the overridable loadStateConfig hook.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[RequireComponent(typeof(PlayMakerFSM))]
public class FSMController : MonoBehaviour {
    public PlayMakerFSM fsmComponent;
    [HideInInspector]
    public Fsm fsm;

    public bool finished = false;
    public string returnStateName = string.Empty;

    public FsmStateAction parentAction;

    public string startStateName = string.Empty;

    // Use this for initialization
    private void Awake () {
		if (fsmComponent == null) {
            fsmComponent = gameObject.GetComponent<PlayMakerFSM>();
        }
        fsm = fsmComponent.Fsm;
    }

    void Start ()
    {
        
    }

    public void linkParentFSM(PlayMakerFSM source) {
        // Stores the source FSM's currently active action; Update finishes it later.
        parentAction = source.getActiveAction();
    }

    public void setState(string stateName) {
            fsm.SetState(stateName);
    }

    /// <summary>
    /// Names are compared lowercased and passed through compact(). When nothing matches,
    /// startStateName becomes empty, so no state is set and the result is true only if the active
    /// state name is itself empty.
    /// </summary>
    public bool startWithState(string stateName) {
        var foundStateName = string.Empty;
        
        foreach (var state in fsmComponent.FsmStates) {
            if (stateName.ToLower().compact() == state.Name.ToLower().compact()) {
                foundStateName = state.Name;
                break;
            }
        }
        
        startStateName = foundStateName;
        return startWithState();
    }

    /// <summary>
    /// Succeeds only if, after the optional SetState, the active state really is startStateName;
    /// loadStateConfig runs only in that case.
    /// </summary>
    public bool startWithState() {
        if (startStateName.Length > 0) {
            fsm.SetState(startStateName);
        }
        
        if (fsmComponent.ActiveStateName == startStateName) {
            loadStateConfig();
            return true;
        }

        return false;
    }

    public virtual void loadStateConfig() {

    }

    // Update is called once per frame
    private void Update () {
        if (fsm.Finished) {
            Debug.Log("fsm.Finished");
        }

        // Once set, the flag stops every later check in Update; GameFlowController's checkFinished
        // can set it from outside.
        if (finished) {
            return;
        }


        if (parentAction != null) {
            // A non-empty returnStateName counts as completion when that state becomes active;
            // otherwise completion is the FSM finishing.
            if (returnStateName.Length > 0) {
                if (fsmComponent.ActiveStateName == returnStateName) {
                    finished = true;
                    parentAction.FinishWithEvent ();
                }    
            }
            else if (fsm.Finished) {
                finished = true;
                parentAction.FinishWithEvent ();
            }          
        } 

        // Also marks this controller finished when no parent action is linked.
        if (fsm.Finished) {
            finished = true;
        }
	}
}

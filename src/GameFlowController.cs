/*
 * Top-level game flow built on FSMController. Awake registers the controller in
 * Const.gameFlowController, and Start enters startStateName. When a state is entered successfully,
 * loadStateConfig treats the state's first action as a GameFlowAction and may respawn the player
 * and reset the camera. It then walks the state graph from the FSM's start state to mark each
 * child FSMController finished or not, and broadcasts "load FSM".
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

[RequireComponent(typeof(PlayMakerFSM))]
public class GameFlowController : FSMController {

    List<string> allStateNames = new List<string>();

    // Use this for initialization
    private void Awake () {
		// Always takes the PlayMakerFSM on this GameObject, regardless of any fsmComponent set in
		// the Inspector.
		fsmComponent = gameObject.GetComponent<PlayMakerFSM>();
        fsm = fsmComponent.Fsm;
        Const.gameFlowController = this;
    }

    void Start ()
    {
        if (startWithState()) {

        }
    }

    public override void loadStateConfig () {
        Debug.Log("loadStateConfig");

        // Only the active state's first action is inspected; if it isn't a GameFlowAction, the
        // method returns before the finished flags are reset and before the broadcast.
        var action = fsm.ActiveState.Actions [0] as GameFlowAction;

        if (action == null) {
            return;
        }

        // Logic states skip respawn. File and RAM states put the player at the spawn point,
        // facing its way, then reinitialise the camera.
        if (action.type != GameFlowActionType.Logic) {
            var spawnPoint = action.spawnPoint;

            if (spawnPoint == null) {
                Debug.LogError("Spawn Point Not Found!");
            }
            else {
                Const.player.transform.position = spawnPoint.transform.position;
                Const.player.transform.rotation = spawnPoint.transform.rotation;

                var camera = GameObject.Find ("Camera").GetComponent<ThirdPersonCamera> ();
                camera.InitCamera ();
            }
        }

        // allStateNames serves as the visited set for checkFinished, so it must be emptied before
        // each walk.
        allStateNames.Clear();
        var state = fsm.GetState(fsm.StartState);
        // States reached before startStateName count as already passed, so the walk starts with
        // finished set to true.
        checkFinished (state, true);

        fsm.BroadcastEvent("load FSM");
    }

    /// <summary>
    /// Depth-first walk over transitions, visiting each state once, with the first path to reach a
    /// state deciding its flag. Reaching startStateName switches the flag to false for that state
    /// and for what follows it: with Start→A→B(start)→C, A's controllers get true while B's and C's
    /// get false.
    /// </summary>
    void checkFinished(FsmState state, bool finished) {
        if (allStateNames.Contains (state.Name)) {
            return;
        }

        allStateNames.Add (state.Name);

        if (state.Name == startStateName) {
            finished = false;
        }

        foreach (var action in state.Actions) {
            if (action.GetType().IsAssignableFrom(typeof(FSMControllerAction))) {
                ((FSMControllerAction)action).target.finished = finished;
                Debug.Log("checked finish state:" + state.Name + " > " + finished);
            }
        }

        foreach (var tranistion in state.Transitions) {
            checkFinished (fsm.GetState (tranistion.ToState), finished);
        }
    }

    /// <summary>
    /// Re-enters the current state by name, which runs loadStateConfig again.
    /// </summary>
    public bool gotoLastState() {
        return startWithState(fsm.ActiveStateName);
    }

    /// <summary>
    /// Uses only the first transition of the active state; returns false when the state has no
    /// transitions.
    /// </summary>
    public bool gotoNextState() {
        foreach (var transition in fsm.ActiveState.Transitions) {
            return startWithState(transition.ToState);
        }

        return false;
    }
}

/*
 * PlayMaker action that marks a game-flow state with a save/load mode and an optional spawn point.
 * On entering, it only logs the mode and finishes at once; GameFlowController reads type and
 * spawnPoint when the state loads.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory(ActionCategory.Logic)]
public class GameFlowAction : FsmStateAction
{
    public FsmEnum typeFsm = new FsmEnum();
    public FsmGameObject spawnPointFsm = new FsmGameObject();

    public GameFlowAction ()
    {
        // Sets the FsmEnum's enum type so it holds GameFlowActionType values, which the type
        // property casts back.
        typeFsm.EnumType = typeof(GameFlowActionType);
    }

    public GameFlowActionType type {
        get {
            return (GameFlowActionType)typeFsm.Value;
        }
    }

    public Transform spawnPoint {
        get {
            // Null when no GameObject is assigned, in which case the controller logs an error and
            // skips the respawn.
            return spawnPointFsm.Value != null ? spawnPointFsm.Value.transform : null;
        }
    }

    public override void Reset()
    {

    }

    public override void OnEnter()
    {
        Debug.Log("GameFlowAction OnEnter");
        
        // There is no default case, so any other value skips logging but still reaches Finish.
        switch (type) {
            case GameFlowActionType.File:
                Debug.Log ("save/load");
                break;
            
            case GameFlowActionType.RAM:
                Debug.Log ("save/load in memory");
                break;
            case GameFlowActionType.Logic:
                Debug.Log ("no save/load");
                break;
        }
            

        Finish();
    }
}

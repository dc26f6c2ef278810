/*
 * Copies the PlayMaker FSM's IsDead flag into a field at Start, only ever setting it to true and
 * never clearing an already-true value.
 */
using UnityEngine;

public class EnemyState : MonoBehaviour {
    private const string strIsDead = "IsDead";

    public PlayMakerFSM fsm;
    [DataStoreSave]
    public bool isDead = false;

    private void Start() {
        bool isDead_fsm = fsm.Fsm.GetFsmBool(strIsDead).Value;
        if(isDead_fsm) {
            isDead = true;
        }
    }
}

/*
 * Turns a pending AnyStateToFallDown request into a fall. It clears the climb flag, fires
 * FallDown, disables friction and records the height the fall began at in rStartJumpPosY.
 */
using UnityEngine;
using Player;

public class AnyStateToFallDownCondition {
	
	public AnyStateToFallDownCondition() {
    }
	
    public bool check()
    {
        if (PlayerConst.CurrentTrans == PlayerConst.TransCondition.AnyStateToFallDown)
        {
            // Resetting to None consumes the request, so each request fires the transition once.
            PlayerConst.CurrentTrans = PlayerConst.TransCondition.None;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool("CanClimb", false);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("FallDown");
            Const.playerGlobalVariableAgent.setFrictionEnable(false);

            PlayerConst.rStartJumpPosY = Const.player.transform.position.y;
            return true;

        }
        return false;
    }
}

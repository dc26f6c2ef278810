/*
 * Maps the animator's PlayerState integer to the entry of one state per method. Each Check returns
 * true only for its own code (1 normal, 7 climb, 6 jump, 4 fall, 2 crouch, 3 balance, 8 attack)
 * and then fires that state's entry trigger or setup. For any other value it changes nothing. The
 * jump methods write these codes, for example 4 for a long fall and 7 for an edge grab.
 */
using UnityEngine;

public class TransformCondition
{
    public TransformCondition()
    {

    }

    public bool CheckNormalStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 1)
        {
            Debug.Log("NormalCondition");
            // On a slope, normal entry becomes a slide with friction and ground IK off. SlopeAngle
            // uses the same mapping as the free-jump landing, so 50 degrees gives (50 - 40) / 40 -
            // 0.06 = 0.19.
            if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())
            {
                Const.playerGlobalVariableAgent.setFrictionEnable(false);
                Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("Slide");
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("SlopeAngle", (Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40 - 0.06f);
            }
            else
            {
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("EnterNormal");
            }
            return true;
        }
        return false;
    }

    public bool CheckClimbStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 7)
        {
            Debug.Log("ClimbCondition");
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("toClimbIdle");
            return true;
        }
        return false;
    }

    public bool CheckJumpStateEnter()
    {
        // Jump entry only reports the match and changes no animator parameters.
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 6)
        {
            Debug.Log("JumpCondition");
            return true;
        }
        return false;
    }

    public bool CheckFallStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 4)
        {
            Debug.Log("FallCondition");
            // Same steps as AnyStateToFallDownCondition.check, driven by PlayerState 4 instead of
            // the CurrentTrans request.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool("CanClimb", false);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("FallDown");
            Const.playerGlobalVariableAgent.setFrictionEnable(false);

            PlayerConst.rStartJumpPosY = Const.player.transform.position.y;
            return true;
        }
        return false;
    }

    public bool CheckCrouchStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 2)
        {
            Debug.Log("CrouchCondition");
            // Crouch is entered through the RightTrigger animator trigger.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("RightTrigger");
            return true;
        }
        return false;
    }

    public bool CheckBalanceStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 3)
        {
            Debug.Log("BalanceCondition");
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("EnterBalance");
            return true;
        }
        return false;
    }

    public bool CheckAttackStateEnter()
    {
        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 8)
        {
            Debug.Log("AttackCondition");
            return true;
        }
        return false;
    }

}

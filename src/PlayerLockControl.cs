/*
 * Toggles lock-on with the left trigger and, while locked, turns the player toward the closest
 * enemy. The toggle is edge-triggered: mCanEnter re-arms only once the trigger reads exactly 0,
 * and every lock or unlock disarms it, so holding the trigger toggles once. Lock-on is cleared
 * when layer 0's state has none of the five allowed tags, the right bumper is held, the scene is a
 * boss scene, or there is no closest enemy.
 */
using UnityEngine;

public class PlayerLockControl : MonoBehaviour {
    private bool mCanEnter;
    readonly string TAG_NORMAL = "Normal";
    readonly string TAG_ATTACK = "Attack";
    readonly string TAG_LOCK = "Lock";
    readonly string TAG_LOCKJUMP = "LockJump";
    readonly string TAG_BEATEN = "Beaten";
	// Use this for initialization
	void Start () {
        // Starts disarmed, so a trigger already held at startup does nothing until it is released.
        mCanEnter = false;
	}
	
	// Update is called once per frame
	void Update () {
        if(!mCanEnter && Const.playerGlobalVariableAgent.InputLeftTrigger == 0)
        {
            mCanEnter = true;
        }
        if (!Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_NORMAL) &&
            !Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_ATTACK) &&
            !Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_LOCK) &&
            !Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_LOCKJUMP) &&
            !Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_BEATEN))
        {
            mCanEnter = false;
            Const.playerGlobalVariableAgent.LockState = false;
        }
        else
        {
            // At 0.9 or more on the trigger while armed, an unlocked player locks on if the other
            // conditions allow, and a locked player unlocks.
            if (mCanEnter && !Const.playerGlobalVariableAgent.LockState &&
                Const.playerGlobalVariableAgent.InputLeftTrigger >= 0.9f &&
                !Const.playerGlobalVariableAgent.InputRightBumperButtonIncessant &&
                !Const.playerGlobalVariableAgent.IsBossScene &&
                Const.playerGlobalVariableAgent.ClosedEnemy != null)
            {
                mCanEnter = false;
                Const.playerGlobalVariableAgent.LockState = true;
            }
            else if (mCanEnter && Const.playerGlobalVariableAgent.LockState &&
                Const.playerGlobalVariableAgent.InputLeftTrigger >= 0.9f)
            {
                mCanEnter = false;
                Const.playerGlobalVariableAgent.LockState = false;
            }
            else if (Const.playerGlobalVariableAgent.InputRightBumperButtonIncessant ||
                Const.playerGlobalVariableAgent.IsBossScene ||
                Const.playerGlobalVariableAgent.ClosedEnemy == null)
            {
                mCanEnter = false;
                Const.playerGlobalVariableAgent.LockState = false;
            }
        }

        // Runs after the toggle, so a lock set this frame turns the player in the same frame.
        LockEnemy();
	}

    void LockEnemy()
    {
        if(Const.playerGlobalVariableAgent.LockState && Const.playerGlobalVariableAgent.ClosedEnemy != null)
        {
            // Aims at the enemy's center in world space. The offset is flattened to the horizontal
            // plane so only yaw changes, and RotateTowards caps the turn at 1600 degrees per
            // second, about 26.7 degrees per frame at 60 fps.
            Vector3 dstPoint = Const.playerGlobalVariableAgent.ClosedEnemy.transform.transform.TransformPoint(Const.playerGlobalVariableAgent.ClosedEnemy.center);
            Vector3 posDiff = dstPoint - Const.player.transform.position;
            Vector3 dstForward = Vector3.Scale(posDiff, new Vector3(1f, 0f, 1f)).normalized;
            Quaternion dstRot = Quaternion.LookRotation(dstForward, Vector3.up);
            Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation, dstRot, Time.deltaTime*1600);
        }
    }
}

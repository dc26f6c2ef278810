/*
 * Animator state behaviour that runs once per entry: each update it probes for ground within 0.05,
 * and on the first contact it re-enables friction, fires OnGround and sets the three leg blend
 * floats.
 */
using UnityEngine;

// 在容器里往下掉的状态
public class AttackControlFallDown : StateMachineBehaviour {
    /// <summary>
    /// Cleared on every entry and set on landing, so the landing actions run at most once per visit
    /// to this state.
    /// </summary>
    bool m_HasEnd = false;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		m_HasEnd = false;		
	}

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (m_HasEnd) {
			return;
		}

		if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.05f)) {
			m_HasEnd = true;

			Const.playerGlobalVariableAgent.setFrictionEnable(true);
			animator.SetTrigger("OnGround");
			animator.SetFloat("MoveLeg", 1);
			animator.SetFloat("IdleLeg", -1);
			animator.SetFloat("TurnLeg", -1);
		}		
	}
}

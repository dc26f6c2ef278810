/*
 * Base for the jump states, which receive the shared JumpActBehaviour; its default name matches
 * that component's default lookup name.
 */
using AnimatorUtils;
using UnityEngine;

public abstract class JumpStateBehaviour : NamedAnimatorSMB
{
	protected JumpActBehaviour actBehaviour;

	public void InitWithActBehaviour(JumpActBehaviour actBehaviour)
	{
		this.actBehaviour = actBehaviour;
	}

	protected override void Reset()
	{
		smbName = "CommonJump";
	}
}

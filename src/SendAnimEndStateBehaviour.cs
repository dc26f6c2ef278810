/*
 * Base for behaviours that report animation end through an ISendAnimEndActBehaviour; OnAwake runs
 * right after that behaviour is injected.
 */
using AnimatorUtils;

public abstract class SendAnimEndStateBehaviour : NamedAnimatorSMB
{
	protected ISendAnimEndActBehaviour actBehaviour;

	public void InitWithActBehaviour(ISendAnimEndActBehaviour actBehaviour)
	{
		this.actBehaviour = actBehaviour;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}

/*
 * Base for named behaviours driven by a SpiderBehaviourManager; OnAwake runs right after the
 * manager is injected, so overrides can use it.
 */
using AnimatorUtils;

public abstract class NamedSpiderAnimatorSMB : NamedAnimatorSMB
{
	protected SpiderBehaviourManager behaviourManager;

	public void InitWithActBehaviour(SpiderBehaviourManager behaviourManager)
	{
		this.behaviourManager = behaviourManager;
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}

/*
 * Holds the PlayMaker action that is active when StartWatching is called and later finishes it
 * with its finish event. Actions that are not CallMethodForFSM, or that have no finishEvent, are
 * finished at once; otherwise UpdateCallMethodFSM finishes the held action on the first call where
 * finishedCondition returns true, so ChangeFinishedCondition must be set first.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class CallMethodForFSMWatcher
{
	private FsmStateAction callMethodFSMAction;

	private Func<bool> finishedCondition;

	public void UpdateCallMethodFSM()
	{
		if (callMethodFSMAction != null && finishedCondition())
		{
			FininshAction();
		}
	}

	public void ChangeFinishedCondition(Func<bool> finishedCondition)
	{
		this.finishedCondition = finishedCondition;
	}

	public void StartWatching(PlayMakerFSM source)
	{
		FsmStateAction activeAction = source.getActiveAction();
		callMethodFSMAction = activeAction;
		if (!(callMethodFSMAction is CallMethodForFSM) || ((CallMethodForFSM)(object)callMethodFSMAction).finishEvent == null)
		{
			FininshAction();
		}
	}

	private void FininshAction()
	{
		FsmStateAction fsmStateAction = callMethodFSMAction;
		fsmStateAction.FinishWithEvent();
		// Clears the slot only if finishing did not lead to another action being stored meanwhile.
		if (fsmStateAction == callMethodFSMAction)
		{
			callMethodFSMAction = null;
		}
	}
}

/*
 * Helpers around PlayMaker FSMs: reading the active state or action, finishing an action, finding
 * an FSM component by name, resolving events by name and sending them. The EventDYVersion
 * overloads pass a string name and the default target down to the form taking a target and an
 * event. That form routes the event by target kind, and when this fsm is not the one executing,
 * pushes it on the execution stack to apply state changes. A static name-to-event cache mirrors
 * FsmEvent.EventList.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using System;

public static class PlayMakerExtension
{
	#region defines
	public static string methodNameFinishWithEvent = "FinishWithEvent";
	/// <summary>
	/// Rebuilt whenever its count differs from FsmEvent.EventList.
	/// </summary>
	private static Dictionary<string, FsmEvent> dictEvents = new Dictionary<string, FsmEvent>();
	#endregion

	/// <summary>
	/// Scratch array shared by FindFSM and SendEventToFsmOnGameObject and overwritten on each call.
	/// </summary>
	static PlayMakerFSM[] components;

	//get active state
	public static FsmState getActiveState(this PlayMakerFSM component)
	{
		return component.Fsm.ActiveState;
	}

	//get active action
	public static FsmStateAction getActiveAction(this PlayMakerFSM component)
	{
		// Requires an active state; a null ActiveState throws.
		return component.Fsm.ActiveState.ActiveAction;
	}

	//call FinishWithEvent()
	public static void FinishWithEvent(this FsmStateAction action)
	{
		// Actions implementing IFinishWithEvent choose their own way to finish; others just call
		// Finish.
		if (action is IFinishWithEvent)
		{
			(action as IFinishWithEvent).FinishWithEvent();
		}
		else
		{
			action.Finish();
		}
	}

	//find specific fsm component
	public static PlayMakerFSM FindFSM(this GameObject go, string fsmName)
	{
		components = go.GetComponents<PlayMakerFSM>();
		for(int i = 0; i < components.Length; i++)
		{
			// Case-sensitive match; the first FSM with that name is returned, or null if none has
			// it.
			if (components[i].FsmName.Equals(fsmName))
			{
				return components[i];
			}
		}

		return null;
	}

	//get fsm event by name
	public static FsmEvent GetFsmEvent(string eventName)
	{
		if (dictEvents.Count != FsmEvent.EventList.Count)
		{
			dictEvents.Clear();
			for (int i = 0; i < FsmEvent.EventList.Count; i++)
			{
				dictEvents.Add(FsmEvent.EventList[i].Name, FsmEvent.EventList[i]);
			}
		}

		if (dictEvents.ContainsKey(eventName))
		{
			return dictEvents[eventName];
		}

		// An unknown name gets a new FsmEvent on each call.
		return new FsmEvent(eventName);
	}

	//send event
	public static void SendEventDYVersion(this PlayMakerFSM component, string eventName)
	{
		// A null component is ignored.
		if (component == null)
		{
			return;
		}

		component.Fsm.EventDYVersion(eventName);
	}

	#region Fsm extension
	public static void EventDYVersion(this Fsm fsm, string fsmEventName)
	{
		// Null or empty names send nothing.
		if (!string.IsNullOrEmpty(fsmEventName))
		{
			fsm.EventDYVersion (fsm.EventTarget, fsmEventName);
		}
	}

	public static void EventDYVersion(this Fsm fsm, FsmEventTarget eventTarget, string fsmEventName)
	{
		if (!string.IsNullOrEmpty(fsmEventName))
		{
			fsm.EventDYVersion(eventTarget, GetFsmEvent(fsmEventName));
		}
	}

	// Allows events to be sent without a target. For when a target isn't already set up.
	public static void EventDYVersion(this Fsm fsm, FsmEvent fsmEvent)
	{
		// Uses the fsm's own EventTarget.
		fsm.EventDYVersion (fsm.EventTarget, fsmEvent);
	}

    // Sends an event with explicit target. For example, if FSM needs to send an event to self.
    public static void EventDYVersion(this Fsm fsm, FsmEventTarget eventTarget, FsmEvent fsmEvent)
    {
        // Records the sender before any event is processed.
        Fsm.SetEventDataSentByInfo();

        if (eventTarget == null)
        {
            // Backwards compatibility < 1.8 (due to serialization we can't call this a default value)
            eventTarget = FsmEventTarget.Self;
        }

        // Only sends to other targets are logged.
        if (FsmLog.LoggingEnabled && eventTarget.target != FsmEventTarget.EventTarget.Self)
        {
            fsm.MyLog.LogSendEvent(fsm.ActiveState, fsmEvent, eventTarget);
        }

        switch (eventTarget.target)
        {
            case FsmEventTarget.EventTarget.Self:
                fsm.ProcessEvent(fsmEvent);
                break;
            case FsmEventTarget.EventTarget.GameObject:
                var go = fsm.GetOwnerDefaultTarget(eventTarget.gameObject);
                fsm.BroadcastEventToGameObject(go, fsmEvent, GetEventDataSentByInfo(), eventTarget.sendToChildren.Value, eventTarget.excludeSelf.Value);
                break;
            case FsmEventTarget.EventTarget.GameObjectFSM:
				go = fsm.GetOwnerDefaultTarget(eventTarget.gameObject);
				// Only the first FSM with that name on the object receives it.
				SendEventToFsmOnGameObject(go, eventTarget.fsmName.Value, fsmEvent);
                break;
            case FsmEventTarget.EventTarget.FSMComponent:
                if (eventTarget.fsmComponent != null)
                {
                    eventTarget.fsmComponent.Fsm.ProcessEvent(fsmEvent);
                }
                break;
            case FsmEventTarget.EventTarget.BroadcastAll:
                fsm.BroadcastEvent(fsmEvent, eventTarget.excludeSelf.Value);
                break;
            case FsmEventTarget.EventTarget.HostFSM:
                if (fsm.Host != null)
                {
                    fsm.Host.ProcessEvent(fsmEvent);
                }
                break;
            case FsmEventTarget.EventTarget.SubFSMs:
                // Iterates over a copy so processing can change SubFsmList without breaking the
                // loop.
                foreach (var subFSM in new List<Fsm>(fsm.SubFsmList))
                {
                    subFSM.ProcessEvent(fsmEvent);
                }
                break;                
        }

        // send to self (if this wasn't already an internal event)

        if (FsmExecutionStack.ExecutingFsm != fsm)
        {
            // Makes this fsm the executing one while its state changes apply, then restores the
            // stack.
            FsmExecutionStack.PushFsm(fsm);
            fsm.UpdateStateChanges();
            FsmExecutionStack.PopFsm();
        }
    }

    /// <summary>
    /// Send event to any FSM on a game object.
    /// </summary>
    public static void SendEventToFsmOnGameObject(GameObject gameObject, string fsmName, FsmEvent fsmEvent)
    {
        if (gameObject == null)
        {
            return;
        }

        Fsm.SetEventDataSentByInfo();

        components = gameObject.GetComponents<PlayMakerFSM>();
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].FsmName.Equals(fsmName))
            {
                components[i].Fsm.ProcessEvent(fsmEvent);
                // Stops after the first matching FSM.
                break;
            }
        }
    }

    #region [Inner methods]
    private static FsmEventData GetEventDataSentByInfo()
    {
        var eventData = new FsmEventData();

        // SentByFsm stays null when nothing is executing; state and action come from the stack as
        // well.
        if (FsmExecutionStack.ExecutingFsm != null)
        {
            eventData.SentByFsm = FsmExecutionStack.ExecutingFsm;
        }
        else
        {
            // otherwise both should be null
            eventData.SentByFsm = null;
        }

        eventData.SentByState = FsmExecutionStack.ExecutingState;
        eventData.SentByAction = FsmExecutionStack.ExecutingAction;

        return eventData;
    }
	#endregion
	#endregion
}

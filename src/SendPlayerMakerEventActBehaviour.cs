/*
 * Publish/subscribe table from event names to PlayMaker FSM handlers: Publish fires every handler
 * registered under a name, in registration order. A list is created on the first registration for
 * a name and stays in the map after its handlers are removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SendPlayerMakerEventActBehaviour : MonoBehaviour
{
	public Dictionary<string, List<PlayMakerFSMHandler>> handlersMap = new Dictionary<string, List<PlayMakerFSMHandler>>();

	/// <summary>
	/// Builds a new handler on each call, so repeated calls with the same FSM and event add
	/// separate entries.
	/// </summary>
	public void RegisterHandler(string evtName, PlayMakerFSM fsm, string fsmEvtName)
	{
		RegisterHandler(evtName, new PlayMakerFSMHandler(fsm, fsmEvtName));
	}

	public void UnRegisterHandler(string evtName, PlayMakerFSM fsm, string fsmEvtName)
	{
		if (!handlersMap.ContainsKey(evtName))
		{
			return;
		}
		List<PlayMakerFSMHandler> list = handlersMap[evtName];
		using (List<PlayMakerFSMHandler>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlayMakerFSMHandler current = enumerator.Current;
				// Removes only the first matching handler; the loop stops right after the removal.
				if (current.IsSame(fsm, fsmEvtName))
				{
					list.Remove(current);
					break;
				}
			}
		}
	}

	public void RegisterHandler(string evtName, PlayMakerFSMHandler handler)
	{
		List<PlayMakerFSMHandler> list = null;
		if (!handlersMap.ContainsKey(evtName))
		{
			list = new List<PlayMakerFSMHandler>();
			handlersMap.Add(evtName, list);
		}
		else
		{
			list = handlersMap[evtName];
		}
		// Contains compares handler references here, so only the very same object is kept from
		// being added twice.
		if (!list.Contains(handler))
		{
			list.Add(handler);
		}
	}

	public void UnRegisterHandler(string evtName, PlayMakerFSMHandler handler)
	{
		if (handlersMap.ContainsKey(evtName))
		{
			handlersMap[evtName].Remove(handler);
		}
	}

	public void Publish(string evtName)
	{
		if (!handlersMap.ContainsKey(evtName))
		{
			return;
		}
		List<PlayMakerFSMHandler> list = handlersMap[evtName];
		foreach (PlayMakerFSMHandler item in list)
		{
			item.SendEvent();
		}
	}
}

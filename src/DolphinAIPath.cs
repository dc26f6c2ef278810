/*
 * Extends AIPath with a one-shot callback: when the target is reached, DoOnTargetReached runs once
 * and is then cleared.
 */
using System;
using UnityEngine;

public class DolphinAIPath : AIPath {

	public System.Action DoOnTargetReached {
		set;
		get;
	}
	
	protected override void Start()
	{
		base.Start ();
	}
	
	public override void OnTargetReached()
	{
		base.OnTargetReached ();
		if(DoOnTargetReached!=null)
		{
			DoOnTargetReached();
			DoOnTargetReached = null;
		}
	}
}

/*
 * Restart option. Opening the hint dialog queues a restart, followed by that dialog's TempAction,
 * on MenuManager's action, while DirectFunction restarts straight away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// 重新开始
/// 打开提示界面
/// </summary>
public class Restart : OpenInterface
{
	public override void JudgeInterface(GameObject mInterfaceName)
	{
		base.JudgeInterface(mInterfaceName);
		// Only the instantiated hint prefab, matched by its clone name, gets these handlers.
		if(mInterfaceName.name == "HintInterface(Clone)")
		{
			MenuManager.instance.action += MenuManager.instance.Restart;
			MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;

		}
	}

	public override void DirectFunction(UnityEngine.EventSystems.BaseEventData arg0)
	{
        MenuManager.instance.Restart();
	}
}

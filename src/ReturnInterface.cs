/*
 * Back control. The cancel input in Update or a click reopens interfaceToBeOpened and destroys the
 * menu two levels above this object.
 */
using UnityEngine;

/// <summary>
/// 剧情系统
/// 返回按钮
/// </summary>
public class ReturnInterface : ButtonsParentClass
{

	[HideInInspector]public GameObject interfaceToBeOpened; //要打开的菜单
	[HideInInspector]public bool isReturn = true; //按返回键能否直接回退到上一级

	public override void Update()
	{
		base.Update();
		// Setting isReturn to false leaves clicks as the only way to go back.
		if(MenuManager.canCancel && isReturn)
		{
			ReturnToUpperInterface();
		}
	}

	public override void ClickEvents(UnityEngine.EventSystems.BaseEventData arg0)
	{
		ReturnToUpperInterface();
	}

    /// <summary>
    /// 返回到上级菜单
    /// </summary>
    public void ReturnToUpperInterface()
    {
        // With no target set, both cancel and click do nothing.
        if (interfaceToBeOpened != null)
        {
            ButtonsParentClass.EffectiveClickEffect();
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionCancelStr);
			interfaceToBeOpened.SetActive(true);
            CreateButtons mCreateButtons = interfaceToBeOpened.GetComponent<CreateButtons>();
            if (mCreateButtons == null)
            {
                // The search includes inactive children, and the one found is then activated so
                // its buttons appear.
                mCreateButtons = interfaceToBeOpened.GetComponentInChildren<CreateButtons>(true);
                if (mCreateButtons != null)
                {
                    mCreateButtons.gameObject.SetActive(true);
                }
            }
            // The frame is detached and hidden before the destroy below.
            RemoveSelectionFrameFromButton.RemoveSelectionFrame();
			Destroy(transform.parent.parent.gameObject);
		}
    }


}

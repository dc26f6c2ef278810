/*
 * Base menu button. When a prefab is set, a click instantiates it under newInterfaceParent and
 * lets JudgeInterface customise it by name. It then gives the prefab's CreateButtons the button
 * definition and the upper interface, activates it, and destroys the buttons of disabled0bj.
 * Without a prefab, DirectFunction runs instead, and subclasses override it and JudgeInterface to
 * attach their own behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenInterface : ButtonsParentClass {

    [HideInInspector]
    // 要转载预制体的父体
    public Transform newInterfaceParent;
    // 要转载的预制体
    public GameObject newInterfacePrefab;
    // 要转载预制体里的按钮定义
    public ButtonsDefinition newInterfacButtonsDefinition;
    // 要销毁的按钮组
    public GameObject disabled0bj;
    GameObject mPrefab;
    [HideInInspector]
    public CreateButtons mCreateButtons;

    public override void ClickEvents(BaseEventData arg0)
    {
        base.ClickEvents(arg0);
        // 转载预制体并给预制体设置相关属性
        if(newInterfacePrefab != null){
            BeforeInitPrefab();
            InitPrefab();
            // The return skips DirectFunction whenever a prefab is opened.
            return;
        }
        DirectFunction(arg0);
    }

    public void InitPrefab(){
		ButtonsParentClass.EffectiveClickEffect();
		mPrefab = GameObject.Instantiate(newInterfacePrefab) as GameObject;
		// Assigning transform.parent keeps the world transform, so the anchored position and scale
		// are reset afterwards to sit at the parent's origin at unit scale.
		mPrefab.transform.parent = newInterfaceParent;
		mPrefab.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f,0f,0f);
		mPrefab.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
        // 作其他一些定制的事情；prefab找到后设置它的其他相关属性
        JudgeInterface(mPrefab);
		// 构建二次预制体的按钮
		CreateButtons mCreateButtons = mPrefab.GetComponentInChildren<CreateButtons>();
		mCreateButtons.buttonsDefinition = newInterfacButtonsDefinition;
		mCreateButtons.upperInterface = disabled0bj;
		mPrefab.SetActive(true);
		RemoveSelectionFrameFromButton.RemoveSelectionFrame();
		// CreateButtons is looked for on disabled0bj itself first and only then among its
		// children. Nothing is destroyed when neither has one.
		mCreateButtons = disabled0bj.GetComponent<CreateButtons>();
		if(mCreateButtons == null){
			mCreateButtons = disabled0bj.GetComponentInChildren<CreateButtons>();
			if(mCreateButtons != null){
				mCreateButtons.DestroyButtons();
			}
		}else{
			mCreateButtons.DestroyButtons();
		}
    }

    public virtual void JudgeInterface(GameObject mInterfaceName){
        // Hint dialogs are matched by either their clone name or their bare name, and receive the
        // inherited hintText.
        if(mInterfaceName.name == "HintInterface(Clone)" || mInterfaceName.name == "HintInterface") {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.ConfirmDialogStr);
            Transform HintText = mInterfaceName.transform.Find("HintText");
            HintText.GetComponent<I18NUI>().setText(hintText);
        } else if(transform.parent.name == "Chapters") {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
            disabled0bj = transform.parent.parent.gameObject;
        } else if(mInterfaceName.name == "ProductionTeamWindow 1(Clone)") {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
            // Zeroing both offsets makes the window's rect match its anchors exactly.
            mPrefab.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            mPrefab.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        } else {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        }
    }

    public virtual void BeforeInitPrefab(){

    }

    // 直接点击执行
    public virtual void DirectFunction(BaseEventData arg0)
    {

    }
}

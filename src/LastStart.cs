/*
 * Menu button that reloads the last save. A direct click calls GameFromLastArchive. When a hint
 * dialog opens instead, that call and the dialog's TempAction are appended to MenuManager.action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LastStart : OpenInterface {

    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        if(mInterfaceName.name == "HintInterface(Clone)"){
			MenuManager.instance.action += MenuManager.instance.GameFromLastArchive;
			MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
		}
    }

    public override void DirectFunction(BaseEventData arg0)
    {
        MenuManager.instance.GameFromLastArchive();
    }
}

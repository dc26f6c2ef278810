/*
 * Quit button. A direct click quits at once. Opening the hint dialog instead appends Quit and the
 * dialog's TempAction to MenuManager.action.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuitGame : OpenInterface
{
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        if(mInterfaceName.name == "HintInterface(Clone)"){
			MenuManager.instance.action += MenuManager.instance.Quit;
			MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
		}
    }

    public override void DirectFunction(BaseEventData arg0)
    {
        MenuManager.instance.Quit();
    }
}

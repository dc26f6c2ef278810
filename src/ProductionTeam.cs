/*
 * Button that shows the production team window. A direct click opens it at once. Opening the hint
 * dialog instead appends the window opener and the dialog's TempAction to MenuManager.action.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ProductionTeam : OpenInterface {
    
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        if(mInterfaceName.name == "HintInterface(Clone)"){
			MenuManager.instance.action += MenuManager.instance.openProductionTeamWindow;
			MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
		}
    }

    public override void DirectFunction(BaseEventData arg0)
    {
        MenuManager.instance.openProductionTeamWindow();
    }
}

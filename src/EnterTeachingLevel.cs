/*
 * Enters the teaching level directly through DirectFunction. When the opened interface is the hint
 * window, EnterTeachingLevel and TempAction are instead queued on MenuManager.action for its
 * confirm button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnterTeachingLevel : OpenInterface
{
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);

        if (mInterfaceName.name == "HintInterface(Clone)")
        {
            MenuManager.instance.action += MenuManager.instance.EnterTeachingLevel;
            MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
        }
    }

    public override void DirectFunction(BaseEventData arg0)
    {
        MenuManager.instance.EnterTeachingLevel();
    }
}

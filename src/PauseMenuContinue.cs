/*
 * Pause-menu button that plays the click effect and then resumes play through
 * MenuManager.PauseMenuContinue.
 */
using UnityEngine;

public class PauseMenuContinue : ButtonsParentClass
{
    public override void ClickEvents(UnityEngine.EventSystems.BaseEventData arg0)
    {
        ButtonsParentClass.EffectiveClickEffect();
        MenuManager.instance.PauseMenuContinue();
    }
}

/*
 * A Button that delays its click actions by a short real-time transition and ignores further
 * submits or clicks until those actions have run. Start moves the listeners saved in the inspector
 * into cachedEvent. In play mode it also replaces onClick, so the base handlers invoke an empty
 * event. delayedInvoke then runs the cached listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Reflection;

public class MenuButton : Button, ICancelHandler
{
    private bool inTransition;

    private float transitionDuration = 0.2f;
    protected ButtonClickedEvent cachedEvent = new ButtonClickedEvent();

    private void Start()
    {
        for (int i = 0; i < onClick.GetPersistentEventCount(); i++)
        {
            var target = onClick.GetPersistentTarget(i);
            // Each saved click target is re-bound to take this button as its argument, whatever
            // argument was set in the inspector; targets without parameters are called without one.
            MethodInfo method = UnityEventBase.GetValidMethodInfo(target, onClick.GetPersistentMethodName(i), new System.Type[]{typeof(MenuButton)});
            if (method == null)
            {
                method = UnityEventBase.GetValidMethodInfo(target, onClick.GetPersistentMethodName(i), new System.Type[0]);
                if (method == null) continue;
            }
            UnityAction call = () =>
            {
                // Parameterless methods get null; the others get this button.
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[]{this});
            };
            cachedEvent.AddListener(call);
        }

        if (Application.isPlaying)
        {
            // Listeners added to the new onClick later still fire at once through the base
            // handlers, without the delay.
            onClick = new ButtonClickedEvent();
        }
    }
        

    public override void OnSubmit(BaseEventData eventData)
    {
        if (inTransition) return;
        inTransition = true;

        base.OnSubmit(eventData);

        StartCoroutine(delayedInvoke());
    }

    public override void OnPointerClick(PointerEventData pointerEventData)
    {
        // Only left clicks go any further.
        if (pointerEventData.button != PointerEventData.InputButton.Left)
            return;
        if (inTransition) return;

        inTransition = true;
        base.OnPointerClick(pointerEventData);

        StartCoroutine(delayedInvoke());
    }

    public void OnCancel(BaseEventData eventData)
    {
    }

    private IEnumerator delayedInvoke()
    {
        yield return new WaitForSecondsRealtime(transitionDuration);
        cachedEvent.Invoke();
        // Cleared only after the listeners run, which blocks re-entry during the wait.
        inTransition = false;
    }
}

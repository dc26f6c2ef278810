/*
 * Restores the default bindings on click. Listeners run in the order they were added, so Restore
 * runs before the click effect.
 */
using EIU;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RebindDialogRestore : RebindDialogButtonParent {
	[HideInInspector]
	public Button button;
	public override void Start()
	{
		base.Start();
		AddAllEvents();
		button = GetComponent<Button>();
		button.onClick.AddListener(() => eIU_ControlsMenu.Restore());
        button.onClick.AddListener(() =>{ButtonsParentClass.EffectiveClickEffect();});
	}
}

/*
 * Cancels key rebinding either by button click or by the cancel input polled in Update. Both paths
 * play the click effect before calling CancelRebinding.
 */
using EIU;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RebindDialogCancel : RebindDialogButtonParent{
    [HideInInspector]
    public Button button;


    public override void Start()
    {
        base.Start();
        AddAllEvents();
        button = GetComponent<Button>();

        button.onClick.AddListener(() =>{ButtonsParentClass.EffectiveClickEffect();});
        button.onClick.AddListener(() => eIU_ControlsMenu.CancelRebinding());
    }

    public override void Update() {
        base.Update();
        // canCancel is true only on the frame the cancel key goes down, so one press cancels once.
        if(MenuManager.canCancel){
            ButtonsParentClass.EffectiveClickEffect();
            eIU_ControlsMenu.CancelRebinding();
        }
    }
}

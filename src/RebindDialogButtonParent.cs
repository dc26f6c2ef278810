/*
 * Base for the rebind dialog buttons. Each enable finds the ButtonName child text and turns it
 * black. Start finds the EIU_ControlsMenu, which requires an object named MenuCanvas to exist.
 */
using EIU;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RebindDialogButtonParent : ButtonsParentClass {
    [HideInInspector]
    public EIU_ControlsMenu eIU_ControlsMenu;
    private Text buttonNameText;
    string menuCanvasStr = "MenuCanvas";

    private void OnEnable() {
        buttonNameText = transform.Find("ButtonName").GetComponent<Text>();
        buttonNameText.color = Color.black;
    }

    public virtual void Start() {
        eIU_ControlsMenu = GameObject.Find(menuCanvasStr).GetComponent<EIU_ControlsMenu>();
    }
}

/*
 * Passes this panel's prefab and scene references to the EIU_ControlsMenu singleton at Start. If
 * EasyInputUtility exists, it is then initialised with the EIU_ControlsMenu on the object named
 * MenuCanvas. The back button is assigned later by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EIU;

public class CreateKeyBoardButtons : MonoBehaviour
{
    public GameObject axisPrefab;
    public Transform controlsList;
    public Transform mouse;
    public EIU_RebindButton rebBtn;
    public GameObject backButton;
    public GameObject restoreButton;
    public GameObject coverageReminding;

    private string menuCanvasStr = "MenuCanvas";

    private void Start()
    {
        EIU_ControlsMenu.instance.axisPrefab = axisPrefab;
        EIU_ControlsMenu.instance.controlsList = controlsList;
        EIU_ControlsMenu.instance.mouse = mouse;
        EIU_ControlsMenu.instance.rebBtn = rebBtn;
        EIU_ControlsMenu.instance.restoreButton = restoreButton;
        EIU_ControlsMenu.instance.coverageReminding = coverageReminding;

        if (EasyInputUtility.instance != null)
        {
            var mControlsMenu = GameObject.Find(menuCanvasStr).GetComponent<EIU_ControlsMenu>();
            EasyInputUtility.instance.EasyInputUtilityInit(mControlsMenu);
        }

        StartCoroutine(GetBackButtonObj());
    }

    IEnumerator GetBackButtonObj()
    {
        // After a short real-time delay, the first ReturnInterface found anywhere in the scene
        // becomes the back button; with none present, reading .gameObject throws.
        yield return new WaitForSecondsRealtime(0.01f);
        backButton = FindObjectOfType<ReturnInterface>().gameObject;
        EIU_ControlsMenu.instance.backButton = backButton;
    }
}

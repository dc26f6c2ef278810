/*
 * A modal dialog that pauses the game when shown and closes on the close button after a delay.
 * showDialog does not use its dialogType argument. A coroutine waits delayTime in real time,
 * unaffected by Time.timeScale, then shows the close hint and allows hiding. Update polls the
 * button every frame.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class InGameDialogController : MonoBehaviour
{

    private bool canHideDialog;

    public float delayTime = 1.0f;
    protected string strCloseHint = HintDataDefinition.DialogContinue;
    protected string strCloseButton = "AButton";

    /// <summary>
    /// Static, so the one flag is shared by every dialog.
    /// </summary>
    public static bool animatorOver = true;

    public void showDialog(int dialogType)
    {
        if (gameObject.activeSelf) return;
        Const.PlayerEnableInput();
        Const.GamePause();
        gameObject.SetActive(true);
        canHideDialog = false;

        StartCoroutine(AllowHideDialog());
    }
    public void hideDialog()
    {
        // Presses during the delay are ignored.
        if (!canHideDialog) return;

        if (!gameObject.activeSelf) return;

        GameUI.instance.hideHint(this);
        gameObject.SetActive(false);

        Const.GameResume();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (HardInputManager.instance.getKey(strCloseButton, true) && animatorOver)
        {
            hideDialog();
        }
    }
    public void ClickPickUpDialogHideDialog()
    {
        
    }
    IEnumerator AllowHideDialog() {
        yield return new WaitForSecondsRealtime(delayTime);

        // Hiding the object before the wait ends stops this coroutine, so it never shows the hint
        // or allows hiding.
        if (strCloseHint != null) {
            GameUI.instance.showHint(this, strCloseHint);
        }
        canHideDialog = true;
    }
}

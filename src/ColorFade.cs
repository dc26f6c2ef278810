/*
 * Fades this object's Image from transparent white to a target color with iTween, then shows the
 * game-over menu. The menu shown depends on GameUI's useNewPauseMenu flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ColorFade : MonoBehaviour
{
    public GameObject gameOverUI;
    public PauseMenuController pauseMenuController;
    public GameObject firstFloor;
    public Color color;
    public float time = 2;

    private void OnEnable()
    {
        // Resetting alpha to 0 on each enable makes the fade start from invisible every time.
        GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Fade();
    }

    void Update()
    {

    }

    public void Fade()
    {
        Hashtable ht = new Hashtable();
        ht.Add("color", color);
        ht.Add("time", time);
        ht.Add("delay", 0.3f);
        // Ignoring time scale lets the fade run even while the game is paused with timeScale 0.
        ht.Add("ignoretimescale", true);
        ht.Add("easeType", iTween.EaseType.linear);
        ht.Add("loopType", iTween.LoopType.none);
        // iTween calls ShowGameOverUI by name on oncompletetarget, so renaming that method breaks
        // the callback.
        ht.Add("oncomplete", "ShowGameOverUI");
        ht.Add("oncompletetarget", gameObject);
        iTween.ColorTo(gameObject, ht);
    }

    public void StayWhite()
    {
        Hashtable ht = new Hashtable();
        ht.Add("delay", 0f);
        ht.Add("oncomplete", "ShowGameOverUI");
        ht.Add("oncompletetarget", gameObject);
        iTween.ColorTo(gameObject, ht);
    }

    public void ShowGameOverUI()
    {
        // In the new-menu path time is frozen and this overlay hides itself; in the old path the
        // first floor is hidden and the pause controller opens its game-over page.
        if (GameUI.instance.useNewPauseMenu)
        {
            GameUI.instance.menuObj.SetActive(true);
            Time.timeScale = 0;
            this.gameObject.SetActive(false);
        }
        else
        {
            firstFloor.SetActive(false);
            pauseMenuController.gameObject.SetActive(true);
            pauseMenuController.Open_GameOverUI();
        }
    }
}

/*
 * Relays pause-menu UI events from a prefab to the PauseMenuUIAnimation and PauseMenuController
 * found under the GameUI object. Awake resolves both components once, so every relay method
 * depends on that lookup having succeeded. Selection can go to either target: PauseMenuSetSelect
 * reaches the animation component, and SetSelect reaches the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class AxisPrefabPauseMenuAnimation : MonoBehaviour
{
    public AxisPrefabPauseMenuAnimation()
    {
    }

    PauseMenuUIAnimation pauseMenuUIAnimation;
    PauseMenuController pauseMenuController;

    void Awake()
    {
        // GameObject.Find only finds active objects, so GameUI must exist and be active when this
        // Awake runs.
        GameObject mGameUI = GameObject.Find("GameUI");

        pauseMenuUIAnimation = mGameUI.GetComponentInChildren<PauseMenuUIAnimation>();

        pauseMenuController = mGameUI.GetComponentInChildren<PauseMenuController>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void PauseMenuScaleNarrow(Image mImage)
    {
        pauseMenuUIAnimation.SetScaleNarrow(mImage);
    }
    public void PauseMenuScaleEnlarge(Image mImage)
    {
        pauseMenuUIAnimation.SetScaleEnlarge(mImage);
    }

    public void PauseMenuSetSelect(Button button)
    {
        pauseMenuUIAnimation.SetSelect(button);
    }

    public void EnlargeShadingPlate()
    {
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
    }

    /// <summary>
    /// Unlike PauseMenuSetSelect, this routes selection to the controller, not the animation
    /// component.
    /// </summary>
    public void SetSelect(Button button)
    {
        pauseMenuController.SetSelect(button);
    }
}

/*
 * Forwards UI events raised on an instantiated prefab to the scene's UIAnimations and
 * MainMenuController. Both references are looked up once in Start, so these methods must not be
 * called before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class AxisPrefabAnimation : MonoBehaviour
{
    UIAnimations uIAnimations;
    MainMenuController mainMenuController;
    // Start is called before the first frame update
    void Start()
    {
        // FindObjectOfType returns one active instance, so the scene is expected to hold a single
        // UIAnimations and a single MainMenuController.
        uIAnimations = FindObjectOfType<UIAnimations>();
        mainMenuController = FindObjectOfType<MainMenuController>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void ScaleNarrow(Image mImage)
    {
        uIAnimations.SetScaleNarrow(mImage);
    }
    public void ScaleEnlarge(Image mImage)
    {
        uIAnimations.SetScaleEnlarge(mImage);
    }

    public void EnlargeShadingPlate()
    {
        uIAnimations.EnlargeShadingPlateScale();
    }

    public void SetSelect(Button button)
    {
        mainMenuController.SetSelect(button);
    }
}

/*
 * On Start, pressing down from the slider selects the second Button found under this object in
 * hierarchy order; at least two buttons must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSliderNavigation : MonoBehaviour
{
    public Slider slider;
    void Start()
    {
        // Navigation is a struct, so it is copied, changed and assigned back.
        Navigation temp = slider.navigation;
        Button[] allButtons = base.GetComponentsInChildren<Button>();
        temp.selectOnDown = allButtons[1];
        slider.navigation = temp;
    }
}

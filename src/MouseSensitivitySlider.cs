/*
 * Binds the inherited slider to mouse sensitivity. Start registers it on the shared setting,
 * routes changes to game_Mouse and shows the stored value, and OnDestroy writes the config data to
 * file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class MouseSensitivitySlider : VolumeAndSensitivitySlider 
{
    // Start is called before the first frame update
    void Start () 
    {
        mVolumeAndSensitivitySetting.mouse_slider = mSlider;
        mSlider.onValueChanged.AddListener (mVolumeAndSensitivitySetting.game_Mouse);
        SetValue (mVolumeAndSensitivitySetting.mouseValue);

        AddAllEvents ();

    }

    void OnDestroy()
    {
        SaveConfigDataToFile();
    }

    public void SaveConfigDataToFile()
    {
        HandleData.instance.SaveConfigDataAsFile();
    }
}

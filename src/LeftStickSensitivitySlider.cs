/*
 * Binds the inherited slider to the shared setting's right-stick sensitivity. Start registers the
 * slider, routes its changes to game_RightStick and shows the stored value, and OnDestroy writes
 * the config data to file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class LeftStickSensitivitySlider : VolumeAndSensitivitySlider 
{
    // Start is called before the first frame update
    void Start () 
    {
        mVolumeAndSensitivitySetting.rightStick_slider = mSlider;
        mSlider.onValueChanged.AddListener (mVolumeAndSensitivitySetting.game_RightStick);
        SetValue (mVolumeAndSensitivitySetting.rightStickValue);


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

/*
 * Binds the inherited slider to master volume. Start registers it on the shared setting, routes
 * changes to game_Master and shows the stored value, and OnDestroy writes the config data to file.
 */
using UnityEngine;
using UnityEngine.Events;
public class MasterVolumeSlider : VolumeAndSensitivitySlider {
    // Start is called before the first frame update
    void Start () {
        mVolumeAndSensitivitySetting.master_slider = mSlider;
        mSlider.onValueChanged.AddListener (mVolumeAndSensitivitySetting.game_Master);
        SetValue (mVolumeAndSensitivitySetting.masterValue);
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

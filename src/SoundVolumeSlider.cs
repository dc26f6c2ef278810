using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Binds the effects slider; this class does not save on destroy.
/// </summary>
public class SoundVolumeSlider : VolumeAndSensitivitySlider {
    // Start is called before the first frame update
    void Start () {
        mVolumeAndSensitivitySetting.sound_slider = mSlider;
        mSlider.onValueChanged.AddListener (mVolumeAndSensitivitySetting.game_Sound);
        SetValue (mVolumeAndSensitivitySetting.soundValue);
    }

}

using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Binds the music slider; this class does not save on destroy.
/// </summary>
public class MusicVolumeSlider : VolumeAndSensitivitySlider {
    // Start is called before the first frame update
    void Start () {
        mVolumeAndSensitivitySetting.music_slider = mSlider;
        mSlider.onValueChanged.AddListener (mVolumeAndSensitivitySetting.game_Music);
        SetValue (mVolumeAndSensitivitySetting.musicValue);
    }

}

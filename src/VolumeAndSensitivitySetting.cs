/*
 * Holds the menu's volume and sensitivity values, keeps them in step with ConfigData.instance and
 * sends the volumes to the Wwise sound engine as RTPC values. Start copies the stored config in
 * and applies the three volumes. Slider components register their sliders and route changes to the
 * game_ handlers. Each handler plays the accept sound and copies the slider value here and into
 * ConfigData. The volume handlers also set the RTPC. Sensitivities are only stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
public class VolumeAndSensitivitySetting : MonoBehaviour {
    //bgm volume
    [Space (10)]
    public float musicValue;
    [Tooltip ("Music Source to control")]
    public AudioSource musicSource;
    /// <summary>
    /// Assigned by the music slider component in its Start, and the music handler needs it.
    /// </summary>
    public Slider music_slider;
    public float music_sliderValue;

    //sound effect volume
    [Space (10)]
    public float soundValue;
    [Tooltip ("Audio Sources to control")]
    public Slider sound_slider;
    public float sound_sliderValue;

    //master volume
    [Space (10)]
    public float masterValue;
    [Tooltip ("Master Sources to control")]
    public Slider master_slider;
    public float master_sliderValue;

    //mouse sensitivity slider
    [Space (10)]
    public float mouseValue;
    public Slider mouse_slider;
    public float mouse_sliderValue;

    //right stick sensitivity slider
    [Space (10)]
    public float rightStickValue;
    public Slider rightStick_slider;
    public float rightStick_sliderValue;

    // Start is called before the first frame update
    void Start () {
        SetDefaults ();
    }

    /// <summary>
    /// mFloat is ignored and the slider is read directly. The engine gets ten times that value, so
    /// a slider at 0.5 sends 5 to VolumeMusic.
    /// </summary>
    public void game_Music (float mFloat) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        musicValue = music_slider.value;
        ConfigData.instance.musicValue = music_slider.value;
        // The ID is looked up from the parameter name on every change.
        uint akGameObjectID1 = AkSoundEngine.GetIDFromString ("VolumeMusic");
        AkSoundEngine.SetRTPCValue (akGameObjectID1, music_slider.value * 10);
    }
    private void game_setMusic () {
        uint akGameObjectID1 = AkSoundEngine.GetIDFromString ("VolumeMusic");
        // Uses the stored value rather than a slider, so it works before any slider has
        // registered.
        AkSoundEngine.SetRTPCValue (akGameObjectID1, musicValue * 10);
    }

    public void game_Sound (float mFloat) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        soundValue = sound_slider.value;
        ConfigData.instance.soundValue = sound_slider.value;
        uint akGameObjectID2 = AkSoundEngine.GetIDFromString ("VolumeSFX");
        AkSoundEngine.SetRTPCValue (akGameObjectID2, sound_slider.value * 10);
    }
    private void game_setSound () {
        uint akGameObjectID2 = AkSoundEngine.GetIDFromString ("VolumeSFX");
        AkSoundEngine.SetRTPCValue (akGameObjectID2, soundValue * 10);
    }

    public void game_Master (float mFloat) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        masterValue = master_slider.value;
        ConfigData.instance.masterValue = master_slider.value;
        uint akGameObjectID3 = AkSoundEngine.GetIDFromString ("VolumeMaster");
        AkSoundEngine.SetRTPCValue (akGameObjectID3, master_slider.value * 10);
    }
    private void game_setMaster () {
        uint akGameObjectID3 = AkSoundEngine.GetIDFromString ("VolumeMaster");
        AkSoundEngine.SetRTPCValue (akGameObjectID3, masterValue * 10);
    }

    /// <summary>
    /// Sensitivity is kept here and in ConfigData only, and nothing is sent to the sound engine.
    /// </summary>
    public void game_Mouse (float mFloat) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        mouseValue = mouse_slider.value;
        ConfigData.instance.mouseValue = mouse_slider.value;
    }

    public void game_setMouse () {
        // Setting Slider.value to a different value raises onValueChanged, which runs game_Mouse
        // and plays the accept sound.
        mouse_slider.value = mouseValue;
    }

    public void game_RightStick (float mFloat) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        rightStickValue = rightStick_slider.value;
        ConfigData.instance.rightStickValue = rightStick_slider.value;
    }

    private void game_setLeftStick () {
        // This writes the right-stick slider, and a change also raises onValueChanged into
        // game_RightStick.
        rightStick_slider.value = rightStickValue;
    }

    /// <summary>
    /// All five values come from ConfigData, but only the three volumes reach the engine. The
    /// sensitivities wait for their slider components to display them.
    /// </summary>
    public void SetDefaults () {
        musicValue = ConfigData.instance.musicValue;
        soundValue = ConfigData.instance.soundValue;
        masterValue = ConfigData.instance.masterValue;
        mouseValue = ConfigData.instance.mouseValue;
        rightStickValue = ConfigData.instance.rightStickValue;

        game_setMusic ();
        game_setSound ();
        game_setMaster ();
    }
}

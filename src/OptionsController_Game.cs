/*
 * Keeps five option sliders (music, sound, master, mouse, right stick) in step with the shared
 * ConfigData instance. Each public handler reads its slider and stores the value both locally and
 * in ConfigData. The three volume handlers also push the value to a sound-engine RTPC.
 * game_setDefaults runs the other way, loading ConfigData into the fields and then onto the
 * sliders and RTPCs.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsController_Game : MonoBehaviour
{
	[Header("_Game Options_")]
	[Space(10)]
	[HideInInspector]
	public float musicValue;

    [Tooltip("Music Source to control")]
    public AudioSource musicSource;
    public Slider music_slider;
    [Space(10)]
	[HideInInspector]
	public float soundValue;
	[Tooltip("Audio Sources to control")]
	public EasyAudioUtility_Helper[] soundSource;
	public Slider sound_slider;
	[Space(10)]
	[HideInInspector]
	public float masterValue;
	[Tooltip("Master Sources to control")]
	public Slider master_slider;
	[Space(10)]
	[HideInInspector]
	public float mouseValue;
	public Slider mouse_slider;
	[Space(10)]
	[HideInInspector]
	public float rightStickValue;
	public Slider rightStick_slider;

	/// <summary>
	/// Static and shared by every instance. While it is zero the handlers change values silently;
	/// any other value makes each handler play its UI feedback sound first.
	/// </summary>
	public static int times;

	public void game_Music()
	{
		if (times != 0)
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionVolumeMusicStr);

		musicValue = music_slider.value;
		ConfigData.instance.musicValue = music_slider.value;
		uint musicID = AkSoundEngine.GetIDFromString("VolumeMusic");
		// The slider value is scaled by ten before it becomes the RTPC value, so a slider at 0.5
		// sets VolumeMusic to 5.
		AkSoundEngine.SetRTPCValue(musicID, music_slider.value * 10f);
	}
	/// <summary>
	/// Applies the stored musicValue to the slider and the engine without writing ConfigData or
	/// playing a sound.
	/// </summary>
	void game_setMusic()
	{
		music_slider.value = musicValue;
		uint musicID = AkSoundEngine.GetIDFromString("VolumeMusic");
		AkSoundEngine.SetRTPCValue(musicID, music_slider.value * 10f);
	}
	public void game_Sound()
	{
		if (times != 0)
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionVolumeSFXStr);

		soundValue = sound_slider.value;
		ConfigData.instance.soundValue = sound_slider.value;
		uint sfxID = AkSoundEngine.GetIDFromString("VolumeSFX");
		AkSoundEngine.SetRTPCValue(sfxID, sound_slider.value * 10f);
	}
	void game_setSound()
	{
		sound_slider.value = soundValue;
		uint sfxID = AkSoundEngine.GetIDFromString("VolumeSFX");
		AkSoundEngine.SetRTPCValue(sfxID, sound_slider.value * 10f);
	}

	public void game_Master()
	{
		if (times != 0)
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionVolumeMasterStr);

		masterValue = master_slider.value;
		ConfigData.instance.masterValue = master_slider.value;
		uint masterID = AkSoundEngine.GetIDFromString("VolumeMaster");
		AkSoundEngine.SetRTPCValue(masterID, master_slider.value * 10f);
	}
	void game_setMaster()
	{
		master_slider.value = masterValue;
		uint masterID = AkSoundEngine.GetIDFromString("VolumeMaster");
		AkSoundEngine.SetRTPCValue(masterID, master_slider.value * 10f);
	}

	/// <summary>
	/// The mouse and stick handlers only store the value; they set no sound-engine parameter.
	/// </summary>
	public void game_Mouse()
	{
		if (times != 0)
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);

		mouseValue = mouse_slider.value;
		ConfigData.instance.mouseValue = mouse_slider.value;
	}
	public void game_setMouse()
	{
		mouse_slider.value = mouseValue;
	}

	public void game_RightStick()
	{
		if (times != 0)
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);

		rightStickValue = rightStick_slider.value;
		ConfigData.instance.rightStickValue = rightStick_slider.value;
	}

	/// <summary>
	/// Despite its name, restores the right-stick slider from rightStickValue.
	/// </summary>
	void game_setLeftStick()
	{
		rightStick_slider.value = rightStickValue;
	}

	public void game_setDefaults()
    {
        // All five fields are loaded before the setters run, because each setter reads its field
        // rather than ConfigData.
        musicValue = ConfigData.instance.musicValue;
        soundValue = ConfigData.instance.soundValue;
        masterValue = ConfigData.instance.masterValue;
        mouseValue = ConfigData.instance.mouseValue;
        rightStickValue = ConfigData.instance.rightStickValue;
        game_setMusic();
		game_setSound();
		game_setMaster();
        game_setMouse();
		game_setLeftStick();
	}

	/// <summary>
	/// Writing to a file is left to HandleData; this method only forwards the request.
	/// </summary>
	public void SaveConfigDataToFile()
	{
		HandleData.instance.SaveConfigDataAsFile();
	}
}

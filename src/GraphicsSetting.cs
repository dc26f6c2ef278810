using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Drives the graphics options: each step applies a setting at once, updates its label and writes
/// it to LocalConfigData; SetDefaults applies the stored values on Start.
/// </summary>
public class GraphicsSetting : MonoBehaviour {

	// variables that save off our current state
	
	[Header("全屏")]
	[SpaceAttribute(5)]
	public Text toggleFullscreen_text;
	[HideInInspector]
	public int toggleFullscreen;						// 0 for windowed, 1 for fullscreen

	/// <summary>
	/// Set by the Select methods while this row has focus; Update only steps a setting whose row is
	/// selected.
	/// </summary>
	public bool isFullscreeSelect;
	public bool canChangeFullscree;

	[SpaceAttribute(10)]
	[HideInInspector]
	public int toggleAnisoFilt;							// we store the state of our filtering here, starts with a default value of zero

	[SpaceAttribute(10)]
	[Header("抗锯齿")]
	[HideInInspector]
	public int toggleAntiAlias;							// we store the state of our anti-aliasing here, starts with a default value of zero
	public Text AntiAlias_text;

	public bool isAntiAliasSelect;
	public bool canChangeAntiAlias;


	[SpaceAttribute(10)]
	[Header("垂直同步")]
	[HideInInspector]
	public int toggleVsync;								// 0 for OFF, 1 for ON
	public Text toggleVsync_text;

	public bool isToggleVsyncSelect;
	public bool canChangeToggleVsync;

	[SpaceAttribute(10)]
	[Header("阴影")]
	[HideInInspector]
	public int toggleShadows;                           // 0 for OFF, 1 for hardOnly, 2 for all
    public Text toggleShadows_text;

	public bool isShadowsSelect;
	public bool canChangeShadows;

	[SpaceAttribute(10)]
	[Header("质量")]
	[HideInInspector]
	public int toggleTextureQuality;					// 0 for high, -1 for medium, -2 for low

	public Text toggleTextureQuality_text;

	public bool isTextureQualitySelect;
	public bool canChangeTextureQuality;

	[SpaceAttribute(10)]
	[Header("分辨率")]
	[HideInInspector]
	public int currentScreenResolutionCount;			// we use this variable to track our screen resolution as we change it
	public Text currentScreenResolution_text;
	private Resolution[] allScreenResolutions;			// we use this for storing all of the possible resolutions we can change to at our display


	public bool isScreenResolutionSelect;
	public bool canChangeScreenResolution;




	// these variables are also to store values so other scripts can display these values
	// so this is sort of a 'cheat' to access these values publically

	// these are just for obtaining values to display elsewhere
	// so we can call from other scripts to display the current settings
	public string fullScreenButtonTextStr;
	public string antiAliasTextStr;
	public string vsyncTextStr;
	public string shadowTextStr;
	public string textureQualityTextStr;
	public string resolutionTextStr;

	public GameObject Arrow;
	public Button leftButton;
	public Button rightButton;
	public Image leftImage;
	public Image rightImage;

	public Sprite blackSprite;
	public Sprite whiteSprite;

	/// <summary>
	/// Quality level indices for low, medium and high, in that order; each must be a valid index
	/// for QualitySettings.SetQualityLevel.
	/// </summary>
	public int[] qualityLevel = new int[3];
	
	string strLeftStickXAxis = "LeftStickXAxis";
	string strLeftStickYAxis = "LeftStickYAxis";
	
	void Start () 
	{		
		SetDefaults ();									// apply the stored settings
	}
	
	void Update ()
	{		
		// Each branch clears its own canChange flag after one step, so a held stick moves a
		// setting only once until the stick returns to centre.
		if (MenuManager.canMoveLeft)
		{
			if (isAntiAliasSelect && canChangeAntiAlias)
			{
				gfx_AntiAlias_Last ();
				
				canChangeAntiAlias = false;
				
				ChangeColorToTarget(leftImage);
			}
			
			if (isScreenResolutionSelect && canChangeScreenResolution)
			{
				gfx_ScreenResolution_Last ();
				
				canChangeScreenResolution = false;
				
				ChangeColorToTarget(leftImage);
			}
			
			
			if (isFullscreeSelect && canChangeFullscree)
			{
				gfx_fullScreen ();
				
				canChangeFullscree = false;
				
				ChangeColorToTarget(leftImage);
			}
			if (isToggleVsyncSelect && canChangeToggleVsync)
			{
				gfx_Vsync ();
				
				canChangeToggleVsync = false;
				
				ChangeColorToTarget(leftImage);
			}
			if (isTextureQualitySelect && canChangeTextureQuality)
			{
				gfx_textureQuality_Last ();
				
				canChangeTextureQuality = false;
				
				ChangeColorToTarget(leftImage);
			}
			
			if (isShadowsSelect && canChangeShadows)
			{
				gfx_shadows_Last ();
				
				canChangeShadows = false;
				
				ChangeColorToTarget(leftImage);
			}
		}
		
		
		
		
		if (MenuManager.canMoveRight)
		{
			if (isAntiAliasSelect && canChangeAntiAlias)
			{
				gfx_AntiAlias_Next ();
				
				canChangeAntiAlias = false;
				
				ChangeColorToTarget(rightImage);
			}
			
			
			if (isScreenResolutionSelect && canChangeScreenResolution)
			{
				gfx_ScreenResolution_Next ();
				
				canChangeScreenResolution = false;
				
				ChangeColorToTarget(rightImage);
			}
			
			
			if (isFullscreeSelect && canChangeFullscree)
			{
				gfx_fullScreen ();
				
				canChangeFullscree = false;
				
				ChangeColorToTarget(rightImage);
			}
			if (isToggleVsyncSelect && canChangeToggleVsync)
			{
				gfx_Vsync ();
				
				canChangeToggleVsync = false;
				
				ChangeColorToTarget(rightImage);
			}
			if (isTextureQualitySelect && canChangeTextureQuality)
			{
				gfx_textureQuality_Next ();
				
				canChangeTextureQuality = false;
				
				ChangeColorToTarget(rightImage);
			}
			
			if (isShadowsSelect && canChangeShadows)
			{
				gfx_shadows_Next ();
				
				canChangeShadows = false;
				
				ChangeColorToTarget(rightImage);
			}
		}
		
		
		
		// The flags are re-armed only when the stick's X axis reads exactly zero, so a stick
		// resting slightly off centre blocks further steps.
		if (HardInputManager.instance.getAxis (strLeftStickXAxis, false) == 0)
		{
			canChangeFullscree = true; 
			canChangeAntiAlias = true;
			canChangeToggleVsync = true;
			canChangeScreenResolution = true;
			canChangeShadows = true;
			canChangeTextureQuality = true;
		}
	}


	// *** FULLSCREEN FUNCTIONS *** //
	// functions for toggling our fullscreen on and off
	public void gfx_fullScreen ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		if (toggleFullscreen == 0) 
		{
			toggleFullscreen = 1;
			toggleFullscreen_text.GetComponent<I18NUI> ().setText ("是");
		}
		else 
		{
			toggleFullscreen = 0;
			toggleFullscreen_text.GetComponent<I18NUI> ().setText ("否");
		}
		
		// Keeps the current width and height and changes only the fullscreen flag, so toggling
		// never changes resolution.
		Screen.SetResolution (Screen.width, Screen.height, toggleFullscreen == 1);	// our key function call, that sets the resolution and fullscreen status
		LocalConfigData.instance.toggleFullscreen = toggleFullscreen;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void IsFullscreeSelectTrue ()
	{
		isFullscreeSelect = true;
		
		canChangeFullscree = true;
	}
	
	public void IsFullscreeSelectFalse ()
	{
		isFullscreeSelect = false;
		
		canChangeFullscree = false;
	}
	
	// a function for setting our fullscreen settings that does so by checking our existing toggle value
	// this function is used when the scene starts, to apply the stored setting
	void gfx_setFullScreen ()
	{
		Screen.SetResolution (Screen.width, Screen.height, toggleFullscreen == 1);	// our key function call, that sets the resolution and fullscreen status
		if (toggleFullscreen == 1)													// making sure our fullscreen text is up to date
		{
			fullScreenButtonTextStr = "是";
		}
		
		else
		{
			fullScreenButtonTextStr = "否";
		}
		
		Debug.Log ("全屏 : " + fullScreenButtonTextStr);
	}
	
	
	
	// *** ANISOTROPIC FILTERING FUNCTIONS *** //
	void gfx_setAnisoFiltering ()
	{
		// Only 1 enables filtering; every other value, including the default zero, disables it.
		QualitySettings.anisotropicFiltering = (toggleAnisoFilt == 1) ? AnisotropicFiltering.Enable : AnisotropicFiltering.Disable;
	}

	
	
	
	// *** ANTI - Aliasing FUNCTIONS *** //

	
	public void gfx_AntiAlias_Next ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// function that cycles our anti aliasing up one step, storing its state
		
		if (toggleAntiAlias == 0)			// no AA currently set
		{
			QualitySettings.antiAliasing = 2;
			toggleAntiAlias = 1;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("2x");
		}
		
		else if (toggleAntiAlias == 1)		// 2x AA currently set
		{
			QualitySettings.antiAliasing = 4;
			toggleAntiAlias = 2;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("4x");
		}
		
		else if (toggleAntiAlias == 2)		// 4x AA currently set
		{
			QualitySettings.antiAliasing = 8;
			toggleAntiAlias = 3;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("8x");
		}
		
		else if (toggleAntiAlias == 3)		// 8x AA currently set
		{
			QualitySettings.antiAliasing = 0;
			toggleAntiAlias = 0;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("关");
		}
		// Only the index 0..3 is stored, not the sample count; gfx_setAntiAlias maps it back to 0,
		// 2, 4 or 8 samples.
		LocalConfigData.instance.toggleAntiAlias = toggleAntiAlias;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void gfx_AntiAlias_Last ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// Steps down one level, wrapping from off (0) to 8x (3); a value outside 0..3 matches no
		// branch and is stored unchanged.
		if (toggleAntiAlias == 2)			// 4x AA currently set
		{
			QualitySettings.antiAliasing = 2;
			toggleAntiAlias = 1;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("2x");
		}
		
		else if (toggleAntiAlias == 3)		// 8x AA currently set
		{
			QualitySettings.antiAliasing = 4;
			toggleAntiAlias = 2;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("4x");
		}
		
		else if (toggleAntiAlias == 0)		// no AA currently set
		{
			QualitySettings.antiAliasing = 8;
			toggleAntiAlias = 3;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("8x");
		}
		
		else if (toggleAntiAlias == 1)		// 2x AA currently set
		{
			QualitySettings.antiAliasing = 0;
			toggleAntiAlias = 0;					// saving the value of what our current AA setting is
			AntiAlias_text.GetComponent<I18NUI> ().setText ("关");
		}
		LocalConfigData.instance.toggleAntiAlias = toggleAntiAlias;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void IsAntiAliasSelectTrue ()
	{
		isAntiAliasSelect = true;
		
		canChangeAntiAlias = true;
	}
	
	public void IsAntiAliasSelectFalse ()
	{
		isAntiAliasSelect = false;
		
		canChangeAntiAlias = false;
	}
	
	// function to apply our stored Anti-aliasing setting
	// we use this at start of our scene, to make sure that our menu options are displaying the correct (current) settings
	void gfx_setAntiAlias ()
	{
		if (toggleAntiAlias == 0)					// if our AA variable is set to zero
		{
			QualitySettings.antiAliasing = 0;		// get rid of any AA setting
		}
		
		else if (toggleAntiAlias == 1)				// if our AA variable is set to 2x AA
		{
			QualitySettings.antiAliasing = 2;		// request 2x AA
		}
		
		else if (toggleAntiAlias == 2)				// if our AA variable is set to 4x AA
		{
			QualitySettings.antiAliasing = 4;		// request 4x AA
		}
		
		else if (toggleAntiAlias == 3)				// if our AA variable is set to 8x AA
		{
			QualitySettings.antiAliasing = 8;		// request 8x AA
		}
		
		
		// adjust our current AA name (for use in other scripts as debug info)
		if (QualitySettings.antiAliasing == 0)
		{
			antiAliasTextStr = "关";
		}
		
		else
		{
			// Derived from the applied sample count, so index 2 reads back as "4x".
			antiAliasTextStr = QualitySettings.antiAliasing.ToString () + "x";
		}
		
		Debug.Log ("抗锯齿 : " + antiAliasTextStr);
	}
	
	// *** Vertical Synchronisation FUNCTIONS *** //
	public void gfx_Vsync ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		if (toggleVsync == 0)
		{
			QualitySettings.vSyncCount = 1;
			toggleVsync = 1;
			toggleVsync_text.GetComponent<I18NUI> ().setText ("开");
		}
		else 
		{
			QualitySettings.vSyncCount = 0;
			toggleVsync = 0;
			toggleVsync_text.GetComponent<I18NUI> ().setText ("关");
		}
		LocalConfigData.instance.toggleVsync = toggleVsync;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void IsToggleVsyncSelectTrue ()
	{
		isToggleVsyncSelect = true;
		
		canChangeToggleVsync = true;
	}
	
	public void IsToggleVsyncSelectFalse ()
	{
		isToggleVsyncSelect = false;
		
		canChangeToggleVsync = false;
	}
	
	void gfx_setVsync ()
	{
		// Any stored value other than 1 is treated as off.
		QualitySettings.vSyncCount = (toggleVsync == 1) ? 1 : 0;
		vsyncTextStr = (toggleVsync == 1) ? "开" : "关";
		
		Debug.Log ("垂直同步 : " + vsyncTextStr);
	}
	
	
	
	
	
	// *** ShadowS FUNCTIONS *** //

	public void gfx_shadows_Next ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		if (toggleShadows == 0)						// Currently OFF
		{

			QualitySettings.shadows = ShadowQuality.HardOnly;
			toggleShadows = 1;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Hard";			// Text for UI to display to inform end user about their settings
		}
		
		else if (toggleShadows == 1)				// Currently HardOnly
		{
			QualitySettings.shadows = ShadowQuality.All;
			toggleShadows = 2;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Soft";			// Text for UI to display to inform end user about their settings
		}
		
		else if (toggleShadows == 2)				// Currently ALL
		{
			QualitySettings.shadows = ShadowQuality.Disable;
			toggleShadows = 0;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Off";			// Text for UI to display to inform end user about their settings
		}
		LocalConfigData.instance.toggleShadows = toggleShadows;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void gfx_shadows_Last ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// Steps down one level, wrapping from off to soft (2).
		if (toggleShadows == 2)						// Currently ALL
		{
			QualitySettings.shadows = ShadowQuality.HardOnly;
			toggleShadows = 1;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Hard";			// Text for UI to display to inform end user about their settings
		}
		
		else if (toggleShadows == 0)				// Currently OFF
		{
			
			QualitySettings.shadows = ShadowQuality.All;
			toggleShadows = 2;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Soft";			// Text for UI to display to inform end user about their settings
		}
		
		else if (toggleShadows == 1)				// Currently HardOnly
		{
			QualitySettings.shadows = ShadowQuality.Disable;
			toggleShadows = 0;						// '0' = OFF, '1' = HARD_ONLY, 2 = ALL
			toggleShadows_text.text = "Off";			// Text for UI to display to inform end user about their settings
		}
		// Unlike gfx_shadows_Next, this plays no "Hover" sound.
		LocalConfigData.instance.toggleShadows = toggleShadows;
	}
	
	public void IsShadowsSelectTrue ()
	{
		isShadowsSelect = true;
		
		canChangeShadows = true;
	}
	
	public void IsShadowsSelectFalse ()
	{
		isShadowsSelect = false;
		
		canChangeShadows = false;
	}
	
	// function to apply our stored shadow settings
	// this function is used when the scene starts
	void gfx_setShadows ()
	{
		// A stored value outside 0..2 matches no branch, so shadows and shadowTextStr stay
		// unchanged.
		if (toggleShadows == 0)
		{
			QualitySettings.shadows = ShadowQuality.Disable;
			shadowTextStr = "Off";
		}
		
		else if (toggleShadows == 1)
		{
			QualitySettings.shadows = ShadowQuality.HardOnly;
			shadowTextStr = "Hard";
		}
		
		else if (toggleShadows == 2)
		{
			QualitySettings.shadows = ShadowQuality.All;
			shadowTextStr = "Soft";
		}
		
	}
	
	
	// *** TEXTURE QUALITY FUNCTIONS *** //
	public void gfx_textureQuality_Next ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		if (toggleTextureQuality == -2)						// Currently LOW
		{
			QualitySettings.SetQualityLevel (qualityLevel[1]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("一般");
			toggleTextureQuality = -1;					// '-1' = medium, '-2' = low, 0 = high
		}
		
		else if (toggleTextureQuality == -1)				// Currently MEDIUM
		{
			QualitySettings.SetQualityLevel (qualityLevel[2]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("高");
			toggleTextureQuality = 0;					// '-1' = medium, '-2' = low, 0 = high
		}
		
		else if (toggleTextureQuality == 0)				// Currently HIGH
		{
			QualitySettings.SetQualityLevel (qualityLevel[0]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("低");
			toggleTextureQuality = -2;					// '-1' = medium, '-2' = low, 0 = high
		}
		LocalConfigData.instance.toggleTextureQuality = toggleTextureQuality;
		EasyAudioUtility.instance.Play ("Hover");
	}
	
	public void gfx_textureQuality_Last ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// Steps down one level, wrapping from low (-2) to high (0).
		if (toggleTextureQuality == 0)						// Currently HIGH
		{
			QualitySettings.SetQualityLevel (qualityLevel[1]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("一般");
			toggleTextureQuality = -1;					// '-1' = medium, '-2' = low, 0 = high
		}
		
		else if (toggleTextureQuality == -1)				// Currently MEDIUM
		{
			QualitySettings.SetQualityLevel (qualityLevel[0]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("低");
			toggleTextureQuality = -2;					// '-1' = medium, '-2' = low, 0 = high
		}
		
		else if (toggleTextureQuality == -2)				// Currently LOW
		{
			QualitySettings.SetQualityLevel (qualityLevel[2]);
			toggleTextureQuality_text.GetComponent<I18NUI> ().setText ("高");
			toggleTextureQuality = 0;					// '-1' = medium, '-2' = low, 0 = high
		}
		// Unlike gfx_textureQuality_Next, this plays no "Hover" sound.
		LocalConfigData.instance.toggleTextureQuality = toggleTextureQuality;
	}
	
	public void IsTextureQualitySelectTrue ()
	{
		isTextureQualitySelect = true;
		
		canChangeTextureQuality = true;
	}
	
	public void IsTextureQualitySelectFalse ()
	{
		isTextureQualitySelect = false;
		
		canChangeTextureQuality = false;
	}
	
	// function to apply our stored quality settings
	// this function is used when the scene starts
	void gfx_setTextureQuality ()
	{
		if (toggleTextureQuality == -2)					// if the toggle for this setting is set to low
		{
			QualitySettings.SetQualityLevel (qualityLevel[0]);
			textureQualityTextStr = "低";				// text to display in UI elsewhere
		}
		
		else if (toggleTextureQuality == -1)			// if the toggle for this setting is set to medium
		{
			QualitySettings.SetQualityLevel (qualityLevel[1]);
			textureQualityTextStr = "一般";				// text to display in UI elsewhere
		}
		
		else						// otherwise fall back to high
		{
			toggleTextureQuality = 0;
			QualitySettings.SetQualityLevel (qualityLevel[2]);
			textureQualityTextStr = "高";				// text to display in UI elsewhere
		}
		
		Debug.Log ("质量: " + textureQualityTextStr);
	}
	
	// *** Screen RESOLUTION FUNCTIONS *** //
	public void gfx_ScreenResolution_Next ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// function to toggle our screen resolution up one position
		
		if (currentScreenResolutionCount < allScreenResolutions.Length - 1)			// if we are not at the limit of our screen resolutions
		{
			currentScreenResolutionCount++;										// increase our screen resolution counter
			Screen.SetResolution (allScreenResolutions[currentScreenResolutionCount].width, allScreenResolutions[currentScreenResolutionCount].height, (toggleFullscreen == 1));	// set our new screen resolution with apply
			currentScreenResolution_text.GetComponent<I18NUI> ().setText (allScreenResolutions[currentScreenResolutionCount].width + " x " + allScreenResolutions[currentScreenResolutionCount].height);
		}
		
		else																	// if we ARE at the limit of our screen resolutions
		{
			// we need to set it to the lowest option
			currentScreenResolutionCount = 0;									// select our lowest screen resolution
			Screen.SetResolution (allScreenResolutions[currentScreenResolutionCount].width, allScreenResolutions[currentScreenResolutionCount].height, (toggleFullscreen == 1));	// set our new screen resolution with apply
			currentScreenResolution_text.GetComponent<I18NUI> ().setText (allScreenResolutions[currentScreenResolutionCount].width + " x " + allScreenResolutions[currentScreenResolutionCount].height);
		}
		// Both the width and height and the index are saved; on start the width and height are
		// matched against Screen.resolutions, so a changed display list still finds the right
		// entry.
		LocalConfigData.instance.resolution = new Vector2 ((float)allScreenResolutions [currentScreenResolutionCount].width, (float)allScreenResolutions [currentScreenResolutionCount].height);
		PlayerPrefs.SetInt ("currentScreenResolutionCount", currentScreenResolutionCount);
	}
	
	
	// function to toggle our screen resolution down one position
	public void gfx_ScreenResolution_Last ()
	{
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		// Wraps from index 0 to the last entry.
		if (currentScreenResolutionCount > 0)						// if we are not at the lowest screen resolution
		{
			currentScreenResolutionCount--;									// toggle down our screen resolution
			Screen.SetResolution (allScreenResolutions[currentScreenResolutionCount].width, allScreenResolutions[currentScreenResolutionCount].height, (toggleFullscreen == 1));	// set our new screen resolution with apply
			currentScreenResolution_text.GetComponent<I18NUI> ().setText (allScreenResolutions[currentScreenResolutionCount].width + " x " + allScreenResolutions[currentScreenResolutionCount].height);
		}
		
		else																// if we are at the lowest screen resolution
		{
			currentScreenResolutionCount = allScreenResolutions.Length - 1;			// select our highest screen resolution
			Screen.SetResolution (allScreenResolutions[currentScreenResolutionCount].width, allScreenResolutions[currentScreenResolutionCount].height, (toggleFullscreen == 1));	// set our new screen resolution with apply
			currentScreenResolution_text.GetComponent<I18NUI> ().setText (allScreenResolutions[currentScreenResolutionCount].width + " x " + allScreenResolutions[currentScreenResolutionCount].height);
		}
		LocalConfigData.instance.resolution = new Vector2 ((float)allScreenResolutions [currentScreenResolutionCount].width, (float)allScreenResolutions [currentScreenResolutionCount].height);
		PlayerPrefs.SetInt ("currentScreenResolutionCount", currentScreenResolutionCount);
	}
	
	public void IsScreenResolutionSelectTrue ()
	{
		isScreenResolutionSelect = true;
		
		canChangeScreenResolution = true;
	}
	
	public void IsScreenResolutionFalse ()
	{
		isScreenResolutionSelect = false;
		
		canChangeScreenResolution = false;
	}
	
	// our function to setup our screen resolution as the game starts
	void gfx_setScreenResolution ()
	{
		// Refilled every time this runs; the Next and Last methods index this array, so they rely
		// on this having run first.
		allScreenResolutions = Screen.resolutions;							// the array of all the screens resolutions the display supports
		
		bool find = false;
		
		// The saved width and height are looked up first; if no entry matches, the desktop's
		// current resolution is tried next.
		for (int i = 0; i < allScreenResolutions.Length; i++) 
		{
			if(allScreenResolutions[i].width == LocalConfigData.instance.resolution.x &&
				allScreenResolutions[i].height == LocalConfigData.instance.resolution.y)
			{
				currentScreenResolutionCount = i;									// we save the index of the stored screen resolution here
				find = true;
				break;
			}
		}
		// If neither search matches, currentScreenResolutionCount keeps its previous value, zero
		// on first use.
		if (find == false) 
		{
			for (int i = 0; i < allScreenResolutions.Length; i++) 
			{
				if(allScreenResolutions[i].width == Screen.currentResolution.width &&
					allScreenResolutions[i].height == Screen.currentResolution.height)
				{
					currentScreenResolutionCount = i;									// we save the index of the current screen resolution here
					find = true;
					break;
				}
			}
		}
		

		// Fullscreen state must already be loaded, because it is passed here as well.
		Screen.SetResolution (allScreenResolutions[currentScreenResolutionCount].width, allScreenResolutions[currentScreenResolutionCount].height, (toggleFullscreen == 1));

		resolutionTextStr = allScreenResolutions[currentScreenResolutionCount].width + " x " +
			allScreenResolutions[currentScreenResolutionCount].height;			// resolution debug text (for other scripts to use)
		Debug.Log ("分辨率: " + resolutionTextStr);											// debug message for testing
	}
	
	
	
	// SetDefaults : this function is used when the scene starts to apply the stored settings
	protected void SetDefaults ()
	{
		// The toggles are read before any apply call, because each gfx_set method reads its
		// toggle.
		toggleFullscreen = LocalConfigData.instance.toggleFullscreen;
		toggleVsync = LocalConfigData.instance.toggleVsync;
		toggleShadows = LocalConfigData.instance.toggleShadows;
		toggleTextureQuality = LocalConfigData.instance.toggleTextureQuality;
		toggleAntiAlias = LocalConfigData.instance.toggleAntiAlias;

		
		// Fullscreen runs before resolution so that gfx_setScreenResolution passes the loaded
		// fullscreen state.
		gfx_setFullScreen ();									// when the user first starts playing, set this
		gfx_setAntiAlias ();									// when the user first starts playing, set this
		gfx_setVsync ();										// when the user first starts playing, set this
		gfx_setTextureQuality ();								// when the user first starts playing, set this
		gfx_setScreenResolution ();								// when the user first starts playing, set this
		gfx_setShadows ();										// when the user first starts playing, set this
	}

	/// <summary>
	/// Moves the shared arrow under the row's "valueText" child, stretches it to fill that child,
	/// and rebinds the on-screen buttons to that row's setting.
	/// </summary>
	public void MoveArrow( GameObject obj )
	{
		// obj must have a child named "valueText"; otherwise Find returns null and the next access
		// throws.
		GameObject valueText = obj.transform.Find("valueText").gameObject;
		Arrow.transform.parent = valueText.transform;
		Arrow.GetComponent< RectTransform >().sizeDelta = Vector2.zero;
		Arrow.GetComponent< RectTransform >().localScale = Vector3.one;
		Arrow.GetComponent< RectTransform >().offsetMin = Vector2.zero;
		Arrow.GetComponent< RectTransform >().offsetMax = Vector2.zero;
		
		// Listeners are cleared first, so the arrows act only on the selected row and clicks never
		// pile up across selections.
		leftButton.onClick.RemoveAllListeners();
		rightButton.onClick.RemoveAllListeners();

		// Rows are told apart by GameObject name, so renaming a row in the scene unbinds its
		// arrows.
		if (obj.name == "全屏") 
		{
			// The label reference is re-pointed to the selected row, so later steps write into
			// that row's text.
			toggleFullscreen_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_fullScreen );
			rightButton.onClick.AddListener (gfx_fullScreen );
		} 
		else if (obj.name == "分辨率") 
		{
			currentScreenResolution_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_ScreenResolution_Last );
			rightButton.onClick.AddListener (gfx_ScreenResolution_Next );
		} 
		else if (obj.name == "抗锯齿") 
		{
			AntiAlias_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_AntiAlias_Last );
			rightButton.onClick.AddListener (gfx_AntiAlias_Next );
		} 
		else if (obj.name == "垂直同步") 
		{
			toggleVsync_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_Vsync );
			rightButton.onClick.AddListener (gfx_Vsync );
		} 
		else if (obj.name == "图形质量") 
		{
			toggleTextureQuality_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_textureQuality_Last );
			rightButton.onClick.AddListener (gfx_textureQuality_Next );
		} 
		else if (obj.name == "阴影") 
		{
			toggleShadows_text = valueText.GetComponent<Text>();
			leftButton.onClick.AddListener (gfx_shadows_Last );
			rightButton.onClick.AddListener (gfx_shadows_Next );
		}
	}

	//改变色度
	public void ChangeColorToTarget(Image mImage)
	{
		Hashtable ht = new Hashtable();
		ht.Add("color", Color.white);         //颜色值
		ht.Add("time", 0.0f);
		ht.Add("delay", 0.0f);
		// Uses real time, so the flash still plays while the game's time scale is zero.
		ht.Add("ignoretimescale", true);      //是否可变的动画（绝对时间/现实世界的时间动画）
		ht.Add("easeType", iTween.EaseType.linear);
		ht.Add("oncomplete", "ChangeColorToOriginal");
		ht.Add("oncompleteparams", mImage);
		ht.Add("oncompletetarget", gameObject);
		iTween.ColorTo(mImage.gameObject, ht);
	}

	//改变色度
	public void ChangeColorToOriginal(Image mImage)
	{
		Hashtable ht = new Hashtable();
		ht.Add("color", Color.black);         //颜色值
		ht.Add("time", 0f);
		ht.Add("delay", 0.05f);
		ht.Add("ignoretimescale", true);      //是否可变的动画（绝对时间/现实世界的时间动画）
		ht.Add("easeType", iTween.EaseType.linear);
		iTween.ColorTo(mImage.gameObject, ht);
	}
}

/*
 * Central in-game UI, reached through a lazily found singleton: it shows button hints, the nearest
 * guide-board subtitle, the pause menu and the game-over fade. enter asks IInteractiveHint targets
 * to show their hint, and leave calls hideHint. activeHint, hintSource and activeHintKey are
 * shared state that stop repeated hints and let hintDisabled restore the hint area. Each frame
 * Update handles pause input, then refreshes the subtitle, telling I18NUI and forcing a refresh
 * when the input device changes. Pausing works by setting Time.timeScale to 0 or 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DrareDex;
using UnityEngine.UI;
using TMPro;
using HutongGames.PlayMaker;

public class GameUI : MonoBehaviour
{
	private static GameUI _instance;
	private static Canvas canvas;
	private bool _hintDisabled;

	public GameObject pickUpDialog;

	public GameObject gameOverUI;

	public GameObject fadeBoard;

	public Button mainMenuOrNewGameButton;

	public GameObject firstFloor;

	public GameObject aimCross;
	public GameObject aimCrossBG;

	public InputAssetDefinition inputAssets;

	private string activeHintKey = string.Empty;

	private HintDataProvider provider;

	private Transform hintArea;

	private Transform subtitleArea;

	private TextMeshProUGUI subtitleTMPU;

	private Transform pauseMenu;

	public bool useNewPauseMenu;
	public GameObject menuObj;

	[HideInInspector]
	public bool isGameOver;

	private Camera camUI;

	private CullingGroupRegister nearestRegister;

	private HardInputManager.InputDevice inputDevice;

	public static GameUI instance
	{
		get
		{
			// The instance is found on first access, and again after OnDestroy clears _instance.
			// It stays null when no "GameUI" object exists.
			if (_instance == null)
			{
				_instance = initializeGameObject();
			}

			return _instance;
		}
	}

	public bool hintDisabled
	{
		get
		{
			return _hintDisabled;
		}
		set
		{
			// Only a real change acts. Enabling hints shows the area again only if a hint is still
			// active.
			if (_hintDisabled != value)
			{
				if (value)
				{
					if (hintArea)
					{
						hintArea.gameObject.SetActive(false);
					}
				}
				else if (activeHint != null)
				{
					hintArea.gameObject.SetActive(true);
				}

				_hintDisabled = value;
			}
		}
	}

	public HintLayout activeHint
	{
		get;
		private set;
	}

	public UnityEngine.Object hintSource
	{
		get;
		private set;
	}

	public GameUI()
	{
		provider = HintDataProvider.instance;
	}

	/// <summary>
	/// Finds the "GameUI" object, adding this component if it is missing. It caches the child
	/// Canvas that Start relies on and destroys the object named "EventSystem". The returned
	/// component is left disabled.
	/// </summary>
	public static GameUI initializeGameObject()
	{
		GameObject gameObject = GameObject.Find("GameUI");

		if (gameObject == null)
		{
			return null;
		}

		GameUI gameUI = gameObject.GetComponent<GameUI>();

		if (gameUI == null)
		{
			gameUI = gameObject.AddComponent<GameUI>();
		}

		gameUI.enabled = false;
		canvas = gameObject.GetComponentInChildren<Canvas>();
		Object.Destroy(GameObject.Find("EventSystem"));
		return gameUI;
	}

    public static void enter(object target)
    {
        // Targets that are not IInteractiveHint are ignored.
        if (target is IInteractiveHint)
        {
            ((IInteractiveHint)target).showHint();
        }
    }

    public static void leave(object target)
    {
        // hideHint clears whatever hint is showing; target is not compared with hintSource.
        instance.hideHint(target);
    }

    private void Start()
	{
		camUI = transform.GetComponentInChildren<Camera>();
		camUI.farClipPlane = 20f;
		hintArea = canvas.transform.Find("HintArea");

		foreach (Transform item in hintArea)
		{
			item.gameObject.SetActive(false);
		}

		hintArea.gameObject.SetActive(false);
		subtitleArea = canvas.transform.Find("SubtitleArea");
		subtitleTMPU = subtitleArea.GetComponentInChildren<TextMeshProUGUI>();
		subtitleArea.gameObject.SetActive(false);
		pauseMenu = canvas.transform.Find("PauseMenu");
		pauseMenu.gameObject.SetActive(false);
		menuObj.SetActive(false);
	}

	public void showHint(UnityEngine.Object sender, string hintKey)
	{
		// A null key is ignored, as is the same sender asking again for the hint it already shows.
		if (hintKey == null || (sender == hintSource && hintKey == activeHintKey))
		{
			return;
		}

		HintLayout hint = provider.getHint(hintKey);

		int i = 0;
		// Each hint line fills one hintArea child, in order. A hint may have no more lines than
		// hintArea has children, since GetChild needs a valid index.
		foreach (string hint2 in hint.hints)
		{
			Transform child = hintArea.GetChild(i);
			child.GetComponentInChildren<I18NUI>().setText(hint2);
			child.GetComponentInChildren<TMP_Text>().spriteAsset = instance.inputAssets.getAsset(HardInputManager.instance.currentInputDevice);
			hintArea.GetChild(i).gameObject.SetActive(true);
			i++;
		}

		// Children left over from a longer earlier hint are hidden.
		for (int j = i; j < hintArea.childCount; j++)
		{
			hintArea.GetChild(j).gameObject.SetActive(false);
		}

		// While hints are disabled, the content is still prepared and recorded so re-enabling can
		// show it.
		if (!hintDisabled)
		{
			hintArea.gameObject.SetActive(true);
		}

		activeHint = hint;
		hintSource = sender;
		activeHintKey = hintKey;
	}

	public void hideHint(object sender)
	{
		if (hintArea != null)
		{
			hintArea.gameObject.SetActive(false);
		}

		activeHint = null;
		hintSource = null;
		activeHintKey = string.Empty;
	}

	public void togglePauseMenu()
	{
		bool pause;
		if (useNewPauseMenu)
		{
			pause = !menuObj.gameObject.activeSelf;
		}
		else
		{
			pause = !pauseMenu.gameObject.activeSelf;

		}

		togglePauseMenu(pause);
	}

	public static void GameOver()
	{
		// With the new pause menu only the flag and the fade board are set, and firstFloor is left
		// as is.
		if (instance.useNewPauseMenu)
		{
			instance.isGameOver = true;
			instance.fadeBoard.SetActive(true);
			return;
		}

		instance.firstFloor.SetActive(false);
		instance.fadeBoard.SetActive(true);
		BuildSettings loadedSettings = BuildSettingsLoader.LoadedSettings;
		I18NUI componentInChildren = instance.mainMenuOrNewGameButton.GetComponentInChildren<I18NUI>();
	}

    public void togglePauseMenu(bool pause)
    {
        // Time scales between 0 and 1 block toggling, so slowed time is not overwritten. A pause
        // request is also refused when time is already stopped.
        if (Time.timeScale < 1 && Time.timeScale > 0)
        {
            return;
        }

        if (pause && Time.timeScale == 0)
        {
            return;
        }

        if (useNewPauseMenu)
        {
            menuObj.gameObject.SetActive(pause);
        }
        else
        {
            pauseMenu.gameObject.SetActive(pause);

        }
        Time.timeScale = (!pause) ? 1 : 0;
    }

	public void checkSceneSubtitle(bool forceRefresh = false)
	{
		nearestRegister = null;
		float num = float.PositiveInfinity;
		if (CullingGroupRegister.controller == null)
		{
			subtitleArea.gameObject.SetActive(false);
			return;
		}

		// Picks the active register closest to the controller; if there are none, nearestRegister
		// stays null.
		for (int i = 0; i < GuideBoardActions.activeRegisters.Count; i++)
		{
			float num2 = Vector3.Distance(GuideBoardActions.activeRegisters[i].transform.position, CullingGroupRegister.controller.transform.position);
			if (num2 < num)
			{
				num = num2;
				nearestRegister = GuideBoardActions.activeRegisters[i];
			}
		}

		if (nearestRegister != null)
		{
			if (!subtitleArea.gameObject.activeSelf)
			{
				subtitleArea.gameObject.SetActive(true);
			}

			// Text, font and input sprites are copied only when the text differs or a refresh is
			// forced. Layout inputs are then recomputed so the area fits the new text.
			if (subtitleTMPU.text != nearestRegister.GetComponent<TextMeshPro>().text || forceRefresh)
			{
				subtitleTMPU.text = nearestRegister.GetComponent<TextMeshPro>().text;
				subtitleTMPU.spriteAsset = instance.inputAssets.getAsset(inputDevice);
				subtitleTMPU.font = nearestRegister.GetComponent<TextMeshPro>().font;

				foreach (VerticalLayoutGroup componentsInChild in subtitleArea.GetComponentsInChildren<VerticalLayoutGroup>())
				{
					componentsInChild.CalculateLayoutInputVertical();
				}

				foreach (HorizontalLayoutGroup componentsInChild2 in subtitleArea.GetComponentsInChildren<HorizontalLayoutGroup>())
				{
					componentsInChild2.CalculateLayoutInputHorizontal();
				}
			}
		}
		else if (!string.IsNullOrEmpty(subtitleTMPU.text))
		{
			// With no board nearby, the area is hidden, but only while the subtitle still holds
			// text.
			subtitleArea.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// Pause input is ignored while the pick-up dialog or the game-over UI is showing.
		if (!pickUpDialog.activeInHierarchy && !gameOverUI.activeSelf)
		{
			bool menuWasOpen = false;

			if (HardInputManager.instance != null)
			{
				if (HardInputManager.instance.getKeyDown("StartButton") || HardInputManager.instance.getKeyDown("Cancel") || (Const.playerGlobalVariableAgent != null && !Const.GetPlayerDisableInput() && Input.GetKeyDown(KeyCode.Escape)))
				{
					if (firstFloor.gameObject.activeSelf)
					{
						// A press while a menu is open closes it, unless a "CanNotPause" object
						// exists or the player is dead. menuWasOpen is set either way, so the same
						// press cannot reopen a menu below.
						if (pauseMenu.gameObject.activeSelf || menuObj.activeSelf)
						{
							GameObject canNotPause = GameObject.Find("CanNotPause");
							if (canNotPause == null)
							{

								if (PlayerConst.GetPlayerDeadState())
								{
									return;
								}
								togglePauseMenu(false);
							}
							menuWasOpen = true;
						}
					}
				}
			}

			if (!menuWasOpen && HardInputManager.instance != null)
			{
				if (HardInputManager.instance.getKeyDown("StartButton") || (Const.playerGlobalVariableAgent != null && !Const.GetPlayerDisableInput() && Input.GetKeyDown(KeyCode.Escape)))
				{
					// Cancel can only close menus; only StartButton or Escape opens one. This test
					// passes unless both menus are active.
					if (!pauseMenu.gameObject.activeSelf || !menuObj.activeSelf)
					{
						GameObject canNotPause = GameObject.Find("CanNotPause");
						if (canNotPause == null)
						{

							// Returning here also skips this frame's input-device and subtitle
							// check.
							if (PlayerConst.GetPlayerDeadState())
							{
								return;
							}
							togglePauseMenu(true);
						}
					}
				}
			}
		}

		// A device change pushes the new device to I18NUI and forces the subtitle to reload its
		// sprite asset.
		if (HardInputManager.instance != null && inputDevice != HardInputManager.instance.currentInputDevice)
		{
			inputDevice = HardInputManager.instance.currentInputDevice;
			I18NUI.SetInputDevice(inputDevice);
			checkSceneSubtitle(forceRefresh: true);
		}
		else
		{
			checkSceneSubtitle();
		}
	}

	private void OnDestroy()
	{
		// Clearing this lets the next instance access find the object again.
		_instance = null;
	}
}

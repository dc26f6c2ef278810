/*
 * Drives a thanks or credits screen with links. On Start it hides link buttons by language and
 * build settings and sets the language-specific logo texture. It then shows the texts, selects the
 * first active button, and later sets ThanksUIAnimation.times. Link methods play the accept sound,
 * then open Steam overlays, a store page or the main menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JumpToWebPage : MonoBehaviour
{
    public GameObject texts;
    public GameObject buttons;
    public Button currentButton;
    public GameObject selectionBox;
    public Button[] buttonArray;
    public GameObject buttonsParent;

    public MeshRenderer mandyLogoMeshRenderer;
    private string _TextureSample0Str = "_TextureSample0";

    private const uint SteamAppId = 0; // set to the game's store app id

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        //按语言增删减跳转官网按钮
        IntiButtons(ConfigData.instance.languageSerialNumber);
        //按语言显示官网
        InitLanguage();
        // Texts are activated immediately and again 0.02 seconds later by OpenTexts.
        texts.SetActive(true);
        StartCoroutine(OpenTexts());
        // Needs at least one active Button under buttonsParent for anything to get focus.
        StartCoroutine(SetSelect(buttonsParent));
        // Requires a ThanksUIAnimation on this same object.
        StartCoroutine(CloseBoard());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Jump(string url)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        // Without an initialized Steam client only the sound plays; no page opens.
        if (SteamManager.Initialized)
        {
            Steamworks.SteamFriends.ActivateGameOverlayToWebPage(url);
        }
    }

    public void JumpToSteam()
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        if (SteamManager.Initialized)
        {
            Steamworks.EOverlayToStoreFlag flag = Steamworks.EOverlayToStoreFlag.k_EOverlayToStoreFlag_None;
            Steamworks.SteamFriends.ActivateGameOverlayToStore(new Steamworks.AppId_t(SteamAppId), flag);
        }
        else
        {
            // Without Steam, the store page opens in the system browser instead of the overlay.
            Application.OpenURL("https://store.steampowered.com/app/" + SteamAppId);
        }
    }

    IEnumerator CloseBoard()
    {
        yield return new WaitForSeconds(1f);
        // Sets times after one second of scaled time.
        GetComponent<ThanksUIAnimation>().times = 1;
    }

    IEnumerator OpenTexts()
    {
        yield return new WaitForSeconds(0.02f);
        texts.SetActive(true);
    }

    public void LoadMainMenuScene()
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        Const.director.loadScene("SkyWalkerMainMenu");
    }

    IEnumerator SetSelect(GameObject obj)
    {
        // Real-time wait, so selection still happens when timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        // The first button in hierarchy order whose object is active gets focus and is remembered
        // for ClickBoard.
        Button[] buttons = obj.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                buttons[i].Select();
                currentButton = buttons[i];
                break;
            }
        }
    }

    /// <summary>
    /// The settings flags imply index roles: 0 store, 1 Twitter, 2 Facebook, 3 Discord, 4 main
    /// menu, 5 QQ. The array therefore needs at least six entries. Chinese hides 1–3, other
    /// languages hide 5, and the flags can only hide more, since nothing here reactivates a button.
    /// </summary>
    public void IntiButtons(int languageSerialNumber)
    {
        BuildSettings mSettings = BuildSettingsLoader.LoadedSettings;

        if ((SystemLanguage)languageSerialNumber == SystemLanguage.Chinese ||
            (SystemLanguage)languageSerialNumber == SystemLanguage.ChineseSimplified ||
            (SystemLanguage)languageSerialNumber == SystemLanguage.ChineseTraditional)
        {
            buttonArray[1].gameObject.SetActive(false);
            buttonArray[2].gameObject.SetActive(false);
            buttonArray[3].gameObject.SetActive(false);
        }
        else
        {
            buttonArray[5].gameObject.SetActive(false);
        }

        if (!mSettings.showStoreButton)
        {
            buttonArray[0].gameObject.SetActive(false);
        }

        if (!mSettings.showTwitteButton)
        {
            buttonArray[1].gameObject.SetActive(false);
        }

        if (!mSettings.showFacebookButton)
        {
            buttonArray[2].gameObject.SetActive(false);
        }

        if (!mSettings.showDiscordButton)
        {
            buttonArray[3].gameObject.SetActive(false);
        }

        if (!mSettings.show_MainMenuButton)
        {
            buttonArray[4].gameObject.SetActive(false);
        }

        if (!mSettings.showQQButton)
        {
            buttonArray[5].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns focus to the remembered button, e.g. after a click on the board elsewhere.
    /// </summary>
    public void ClickBoard()
    {
        if (currentButton != null)
        {
            currentButton.Select();
        }
    }

    /// <summary>
    /// Every language entry matching the configured number sets the texture, so the last match
    /// wins; with no match the logo is unchanged.
    /// </summary>
    public void InitLanguage()
    {
        BuildSettings mSettings = BuildSettingsLoader.LoadedSettings;

        foreach (var page in mSettings.languagesDefinition.languages)
        {
            if ((int)page.value == ConfigData.instance.languageSerialNumber)
            {
                // Renderer.material gives this renderer its own material instance, leaving the
                // shared material untouched.
                mandyLogoMeshRenderer.material.SetTexture(_TextureSample0Str,page.mandyLogo);
            }
        }
    }
}

/*
 * Creates one button under languageButtonsParent for each language in the loaded build settings
 * during Awake. Each button is labelled with the display name, and the language value and logo are
 * stored on its LanguageButtonInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateLanguageButtons : MonoBehaviour
{
    public GameObject languageButtonPrefab;
    public Transform languageButtonsParent;

    private string buttonNameStr = "ButtonName";
    private string buttonBgStr = "ButtonBg";

    private void Awake()
    {
        InitButton();
    }

    public void InitButton()
    {
        foreach (LanguageInfos languageInfo in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages)
        {
            var mInsObj = Instantiate(languageButtonPrefab);
            mInsObj.transform.parent = languageButtonsParent;
            mInsObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            mInsObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            mInsObj.transform.Find(buttonNameStr).GetComponent<Text>().text = languageInfo.displayName;
            mInsObj.GetComponent<LanguageButtonInfo>().systemLanguage = languageInfo.value;
            mInsObj.GetComponent<LanguageButtonInfo>().mandyLogoTexture = languageInfo.mandyLogo;
            mInsObj.name = languageInfo.displayName;

            // The enum is cast to int to compare with the saved languageSerialNumber. The matching
            // button gets a dark translucent background and becomes the static current background.
            // If no language matches, the static field keeps its previous value.
            if ((int)languageInfo.value == ConfigData.instance.languageSerialNumber)
            {
                var mImageBg = mInsObj.transform.Find(buttonBgStr).GetComponent<Image>();
                ChangeLanguage_02.currentLanguageImageBg = mImageBg;
                mImageBg.color = new Color(0, 0, 0, 0.7f);
            }
        }
    }
}

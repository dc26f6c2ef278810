/*
 * Pause-menu version of the language switch. It runs the same highlight, load, refresh and save
 * steps as the main-menu handler but does not swap the logo texture. It keeps its highlighted
 * background in its own static field, separate from the main menu's.
 */
using MELVILIX;
using UnityEngine;
using UnityEngine.UI;
public class PausuMainMenuChangeLanguage : MonoBehaviour
{
    public static Image currentLanguageImageBg;

    /// <summary>
    /// 设置当时的语言
    /// </summary>
    /// <param name="languageButtonInfo"></param>
    public void SetLanguage (LanguageButtonInfo languageButtonInfo)
    {
        // Returns the previous selection's background to alpha 0.4 before the new one gets 0.7.
        if(currentLanguageImageBg != null)
        {
            currentLanguageImageBg.color = new Color(0, 0, 0, 0.4f);
        }

        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        Image bg = languageButtonInfo.transform.Find("languaButtonBg").GetComponent<Image>();
        currentLanguageImageBg = bg;
        bg.color = new Color(0, 0, 0, 0.7f);
        LanguageManager.inst.LoadLanguage (languageButtonInfo.systemLanguage);
        I18NUI.RefreshAll();

        ConfigData.instance.languageSerialNumber = (int)languageButtonInfo.systemLanguage;
        HandleData.instance.SaveConfigDataAsFile ();
    }

}

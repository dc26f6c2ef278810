/*
 * Applies the language chosen on a language button. It swaps the logo texture, dims the old button
 * background and highlights the new one. It then loads the language, refreshes the localized UI
 * and saves the choice to the config file. The highlighted background is static, so all instances
 * share it.
 */
using MELVILIX;
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguage : MonoBehaviour
{
    public MeshRenderer mandyLogoMeshRenderer;
    public static Image currentLanguageImageBg;
    private string logoStr = "LOGO不可思议之梦蝶";
    private string _TextureSample0Str = "_TextureSample0";
    private string languaButtonBgStr = "languaButtonBg";

    // Start is called before the first frame update
    void Start()
    {
        // Finds the logo by object name once at start; if it is missing, SetLanguage skips the
        // texture swap.
        GameObject mandyLogo = GameObject.Find(logoStr);
        if(mandyLogo != null)
        {
            mandyLogoMeshRenderer = mandyLogo.GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// 设置当时的语言
    /// </summary>
    /// <param name="languageButtonInfo"></param>
    public void SetLanguage (LanguageButtonInfo languageButtonInfo)
    {
        if(mandyLogoMeshRenderer != null)
        {
            mandyLogoMeshRenderer.material.SetTexture(_TextureSample0Str, languageButtonInfo.mandyLogoTexture);
        }

        if(currentLanguageImageBg != null)
        {
            currentLanguageImageBg.color = new Color(0, 0, 0, 0.4f);
        }
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);

        // Needs a child named by languaButtonBgStr with an Image under the button, or this line
        // throws before the language is loaded.
        Image bg = languageButtonInfo.transform.Find(languaButtonBgStr).GetComponent<Image>();
        currentLanguageImageBg = bg;
        bg.color = new Color(0, 0, 0, 0.7f);
        LanguageManager.inst.LoadLanguage (languageButtonInfo.systemLanguage);
        I18NUI.RefreshAll ();
        // Saved as the integer value of the SystemLanguage enum.
        ConfigData.instance.languageSerialNumber = (int)languageButtonInfo.systemLanguage;
        HandleData.instance.SaveConfigDataAsFile ();
    }
}

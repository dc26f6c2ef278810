// 点击按钮改变语言

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ChangeLanguage_02 : ButtonsParentClass
{
    private string logoStr = "LOGO不可思议之梦蝶"; // 游戏主界面预制体LOGO的名字
    private string _TextureSample0Str = "_TextureSample0"; // LOGO材质球名
    private MeshRenderer mandyLogoMeshRenderer; // 此游戏主界面预制体LOGO材质球
    /// <summary>
    /// Static, so the highlight is shared by all language buttons and only the last chosen
    /// background stays brightened.
    /// </summary>
    public static Image currentLanguageImageBg; // 当前语言 按钮选中背景

    void Start()
    {
        //获取到组件
        GameObject logoObj = GameObject.Find(logoStr);
        // The logo is optional: without an object of that name, SetLanguage skips the texture
        // swap, but events are still bound.
        if (logoObj != null)
        {
            mandyLogoMeshRenderer = logoObj.GetComponent<MeshRenderer>();
        }

        AddAllEvents();
    }

    // 设置游戏语言
    public void SetLanguage(LanguageButtonInfo languageButtonInfo)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        EffectiveClickEffect();
        // 改变游戏主界面LOGO
        if (mandyLogoMeshRenderer != null)
        {
            mandyLogoMeshRenderer.material.SetTexture(_TextureSample0Str, languageButtonInfo.mandyLogoTexture);
        }

        // 之前选中语言背景恢复黑色
        if (currentLanguageImageBg != null)
        {
            // Alpha 0.4 is the unselected look and 0.7 the selected one. The previous background
            // is dimmed before the new one is brightened, so clicking the current language again
            // still ends at 0.7.
            currentLanguageImageBg.color = new Color(0f, 0f, 0f, 0.4f);
        }

        Image otherButtonImage = languageButtonInfo.transform.Find(buttonBgStr).GetComponent<Image>();
        currentLanguageImageBg = otherButtonImage;
        otherButtonImage.color = new Color(0f, 0f, 0f, 0.7f);


        // 加载语言
        LanguageManager.inst.LoadLanguage(languageButtonInfo.systemLanguage);
        // 刷新所有文字
        I18NUI.RefreshAll();
        // 保存数据
        ConfigData.instance.languageSerialNumber = (int) languageButtonInfo.systemLanguage;
        // The language enum is stored as an int before the config is written to file, so the
        // choice persists.
        HandleData.instance.SaveConfigDataAsFile();
    }
}

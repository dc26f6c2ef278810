/*
 * Shows the full-screen value on its option row and reports selection and deselection to the
 * shared GraphicsSetting. When the row is destroyed, it returns the arrow and then writes the
 * settings file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 全屏控件
/// </summary>
public class FullScreenButton : GraphicsButtonParent
{
    // Use this for initialization
    void Start()
    {
        SetValue(mGraphicsSetting.fullScreenButtonTextStr);
    }

    /// <summary>
    /// 选中事件
    /// </summary>
    public override void SelectEvent(BaseEventData arg0)
    {
        base.SelectEvent(arg0);
        mGraphicsSetting.IsFullscreeSelectTrue();
        mGraphicsSetting.MoveArrow(gameObject);
    }

    /// <summary>
    /// 反选事件
    /// </summary>
    public override void DeselectEvents(BaseEventData arg0)
    {
        base.DeselectEvents(arg0);
        mGraphicsSetting.IsFullscreeSelectFalse();
    }

    /// <summary>
    /// 在移除该选项时保存存储数据
    /// </summary>
    public override void OnDestroy()
    {
        // The base call parks and hides the arrow before the save runs.
        base.OnDestroy();
        SaveLocalConfigDataToFile();
    }

    /// <summary>
    /// 保存设置变更信息
    /// </summary>
    public void SaveLocalConfigDataToFile()
    {
        // All six graphics selection flags are cleared so that none stays set after the menu
        // closes, then HandleData writes the config to file.
        mGraphicsSetting.isFullscreeSelect = false;
        mGraphicsSetting.isAntiAliasSelect = false;
        mGraphicsSetting.isToggleVsyncSelect = false;
        mGraphicsSetting.isScreenResolutionSelect = false;
        mGraphicsSetting.isShadowsSelect = false;
        mGraphicsSetting.isTextureQualitySelect = false;
        HandleData.instance.SaveLocalConfigDataAsFile();
    }
}

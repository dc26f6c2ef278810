using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 抗锯齿控件
/// </summary>
public class AntiAliasButton : GraphicsButtonParent
{
	// Use this for initialization
	void Start()
	{
		SetValue(mGraphicsSetting.antiAliasTextStr);
	}

    /// <summary>
    /// 选中事件
    /// </summary>
    public override void SelectEvent(BaseEventData arg0)
    {
        base.SelectEvent(arg0);
        // Marks this option as the active one so GraphicsSetting handles it, then moves the shared
        // arrow onto this button.
        mGraphicsSetting.IsAntiAliasSelectTrue();
        mGraphicsSetting.MoveArrow(gameObject);
    }

    /// <summary>
    /// 反选选中事件
    /// </summary>
    /// <param name="arg0"></param>
    public override void DeselectEvents(BaseEventData arg0)
    {
        base.DeselectEvents(arg0);
        // Clears the active mark so input stops changing anti-aliasing once the option loses
        // focus.
        mGraphicsSetting.IsAntiAliasSelectFalse();
    }

}

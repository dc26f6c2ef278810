/*
 * Base for graphics option rows. Awake binds the GraphicsSetting on the MenuCanvas object and the
 * child value label, so subclasses can call SetValue from Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图形选项父类
/// </summary>
public class GraphicsButtonParent : ButtonsParentClass
{
    //图像调整脚本
    [HideInInspector] public GraphicsSetting mGraphicsSetting;

    //数值文本
    [HideInInspector] public Text valueText;

    #region 与属性相关的数值
    [HideInInspector] public string menuCanvasStr = "MenuCanvas";
    [HideInInspector] public string valueTextStr = "valueText";
    #endregion

    private void Awake()
    {
        mGraphicsSetting = GameObject.Find(menuCanvasStr).GetComponent<GraphicsSetting>();
        // Each row that wakes shows the shared arrow, and OnDestroy hides it again.
        mGraphicsSetting.Arrow.SetActive(true);
        valueText = transform.Find(valueTextStr).GetComponent<Text>();
    }

    /// <summary>
    /// 退出该选项时将箭头重新放回GraphicsSetting中
    /// </summary>
    public virtual void OnDestroy()
    {
        // The arrow goes back under GraphicsSetting before this row is gone, and stays hidden
        // until another row wakes.
        mGraphicsSetting.Arrow.transform.parent = mGraphicsSetting.transform;
        mGraphicsSetting.Arrow.SetActive(false);
    }

    /// <summary>
    /// 设置子类选项的属性值
    /// </summary>
    /// <param name="mStr"></param>
    public void SetValue(string mStr)
    {
        valueText.GetComponent<I18NUI>().setText(mStr);
    }
}

/*
 * Keeps one static instance and a name-keyed table of the AkEvent components under it. Other UI
 * code plays these events by name, such as OptionCancelStr from the back button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面事件播放控制器
/// </summary>
public class UIAkEventsController : MonoBehaviour
{
    //静态实例对象
    public static UIAkEventsController instance;

    //用于播放UI上附属的Ak Event
    public Dictionary<string, AkEvent> UIAkEventsDic = new Dictionary<string, AkEvent>();

    //菜单弹窗显示事件
    public string ConfirmDialogStr = "ConfirmDialog";
    //菜单提示
    public string HintStr = "Hint";

    //确定按钮事件
    public string OptionAcceptStr = "OptionAccept";
    //返回菜单事件
    public string OptionCancelStr = "OptionCancel";
    //移动菜单选项事件
    public string OptionMoveStr = "OptionMove";

    //物品获取成功
    public string PickUpDialogStr = "PickUpDialog";

    //菜单中音量调节总音量事件
    public string OptionVolumeMasterStr = "OptionVolumeMaster";
    //菜单中音量调节背景音乐事件。
    public string OptionVolumeMusicStr = "OptionVolumeMusic";
    //菜单中音量调节音效事件
    public string OptionVolumeSFXStr = "OptionVolumeSFX";



    // Use this for initialization
    void Awake()
    {
        // The first instance to wake is kept; later ones do not replace it.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // The table is filled in Start, so PlayAudio must not be called before this object's Start
        // has run.
        AddAllUIAkEventObjsToDic();
    }

    /// <summary>
    /// 将界面中所有当前挂载的AkEvent加入字典UIAkEventsDic中
    /// </summary>
    public void AddAllUIAkEventObjsToDic()
    {
        AkEvent[] mAkEvents = GetComponentsInChildren<AkEvent>();
        foreach (var item in mAkEvents)
        {
            // Keys are GameObject names; if two events sit on objects with the same name, the
            // first one found wins.
            if (!UIAkEventsDic.ContainsKey(item.name))
            {
                UIAkEventsDic.Add(item.name, item);
            }
        }
    }

    /// <summary>
    /// 通过字典中该Ak Event对象的触发事件
    /// </summary>
    /// <param name="mAkEventObjName"></param>
    public void PlayAudio(string mAkEventObjName)
    {
        // An unknown name throws KeyNotFoundException. The event is handled with its own
        // GameObject as the source.
        instance.UIAkEventsDic[mAkEventObjName].HandleEvent(UIAkEventsDic[mAkEventObjName].gameObject);
    }
}

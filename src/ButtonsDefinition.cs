/*
 * A ScriptableObject asset that describes the buttons of one menu screen. It holds a list of
 * ButtonInfo entries and three defaults: a background sprite, a button prefab and a new-interface
 * prefab. Each default stands in when an entry leaves the matching field empty. An entry can point
 * at another ButtonsDefinition, so definitions chain from one screen to the next.
 */
using System;
using Malee;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// 按钮的生成定义
[CreateAssetMenu(menuName = "ValdaDex/UI/ButtonsDefinition")]
public class ButtonsDefinition : ScriptableObject
{
    [Header("以下按钮的bgSprite为空的话,初始化此界面时,生成的按钮的背景将会是这个")]
    [Space(15)]
    public Sprite defaultBgSprite; // 如果下方的按钮的bgSprite为空的话,初始化此界面时,生成的按钮的背景将会是这个

    [Header("以下按钮的buttonPrefab为空的话,初始化此界面时,将会生成此预制体")]
    public GameObject defaultButtonPrefab; // 如果下方的按钮的buttonPrefab为空的话,初始化此界面时,将会生成此预制体

    [Header("以下按钮的newInterfacePrefab为空的话,将会生成此预制体")]
    public GameObject defaultNewInterfacePrefab; // 如果下方的按钮的newInterfacePrefab为空的话,将会生成此预制体

    [Reorderable] public ButtonInfoList buttons; // 按钮list

    /// <summary>
    /// A concrete, non-generic subclass is needed so Unity can serialize the ReorderableArray list
    /// and the Reorderable attribute can draw it in the inspector.
    /// </summary>
    [Serializable]
    public class ButtonInfoList : ReorderableArray<ButtonInfo>
    {
    }

    // 按钮信息类
    [Serializable]
    public class ButtonInfo
    {
        [Header("此按钮名字")]
        public string buttonName; // 此按钮名字

        [Header("如果此按钮要打开新的界面,新界面的按钮定义会是这个")]
        public ButtonsDefinition buttonsDefinition; // 如果此按钮要打开新的界面,新界面的按钮定义会是这个

        [Header("背景图")]
        public Sprite bgSprite; // 背景图

        [Header("此按钮的预制体")]
        public GameObject buttonPrefab; // 此按钮的预制体

        [Header("点击按钮要生成的预制体")]
        public GameObject newInterfacePrefab; // 点击按钮要生成的预制体

        [Header("按钮的长宽")]
        public Vector2 size;

        [Header("鼠标移到此按钮上时,将会显示这些描述文字")]
        [TextArea] public string descriptiveText; // 鼠标移到此按钮上时,将会显示这些描述文字
        [Header("如果此按钮打开的是提示窗口时,将会提示这些文字")]
        [TextArea] public string hintText; // 如果此按钮打开的是提示窗口时,将会提示这些文字

        [Header("是否隐藏此按钮")]
        public bool hidden;


        /// <summary>
        /// Unity does not serialize delegate fields, so these callbacks are never saved in the
        /// asset and stay null unless code assigns them at runtime.
        /// </summary>
        public UnityAction<BaseEventData> clickActions;
        public UnityAction<BaseEventData> enterActions;
        public UnityAction<BaseEventData> exitActions;
        public UnityAction<BaseEventData> upActions;
        public UnityAction<BaseEventData> downActions;
        public UnityAction<BaseEventData> selectActions;
        public UnityAction<BaseEventData> deselectActions;
    }
}

/*
 * Maps hint keys to layouts of one or more label strings, built once in the constructor and shared
 * through a lazily created single instance. Callers look up a layout by key with getHint. A
 * HintLayout only wraps the label list and a layout type.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintDataProvider {
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so two HintDataDefinition constants with the same
    /// value would make the constructor throw.
    /// </summary>
    Dictionary<string, HintLayout> dictHints = new Dictionary<string, HintLayout>();
    private static HintDataProvider _instance;
    public HintDataProvider() {
        dictHints.Add(HintDataDefinition.DefaultOperate, new HintLayout(new string[] { "X操作" }));
        dictHints.Add(HintDataDefinition.DialogDone, new HintLayout(new string[] { "A完成" }));
        dictHints.Add(HintDataDefinition.DialogContinue, new HintLayout(new string[] { "A继续" }));

        dictHints.Add(HintDataDefinition.SwitchPillarEnter, new HintLayout(new string[] { "X进入" }));
        dictHints.Add(HintDataDefinition.SwitchPillarExit, new HintLayout(new string[] { "Y退出" }));
        dictHints.Add(HintDataDefinition.SwitchPillarGet, new HintLayout(new string[] { "X吸附", "Y退出"}));
        dictHints.Add(HintDataDefinition.SwitchPillarReturn, new HintLayout(new string[] { "X返还", "Y退出" }));

        dictHints.Add(HintDataDefinition.TwoWaySwitchBatterySlotInsert, new HintLayout(new string[] { "X安装电池" }));
        dictHints.Add(HintDataDefinition.TwoWaySwitchBatterySlotRemove, new HintLayout(new string[] { "X取出电池" }));

        dictHints.Add(HintDataDefinition.PassiveHintNoPower, new HintLayout(new string[] { "无电源" }));

        dictHints.Add(HintDataDefinition.DodgeOperate, new HintLayout(new string[] { "A闪避" }));

        // None maps to a layout holding one empty entry, so looking it up returns a layout rather
        // than null.
        dictHints.Add(HintDataDefinition.None, new HintLayout(new string[] { string.Empty }));
    }
    public static HintDataProvider instance {
        get {
            if (_instance == null) _instance = new HintDataProvider();
            return _instance;
        }
    }
    /// <summary>
    /// An unknown key logs an error and returns null, so callers must check the result; a null key
    /// makes ContainsKey throw.
    /// </summary>
    public HintLayout getHint(string hintKey) {
        if(dictHints.ContainsKey(hintKey)) {
            return dictHints[hintKey];
        }
        Debug.LogError("Hint key not found:" + hintKey);
        return null;
    }
}

public class HintLayout {
    public enum LayoutType {
        Horizontal,
        Grid,
        Perspective
    }
    /// <summary>
    /// No constructor sets this, so it stays Horizontal, the enum's first member.
    /// </summary>
    public LayoutType layoutType;
    /// <summary>
    /// The capacity of 3 is only the starting size; more labels grow the list.
    /// </summary>
    public List<string> hints = new List<string>(3);
    public HintLayout(params string[] arrHints) {
        foreach (var hint in arrHints) {
            hints.Add(hint);
        } 
    }
}

/*
 * Marks a treasure box as opened on Awake, using its PlayMaker FSM variables and the collection
 * record. It finds the FSM string variable named treasureBoxCartoonTitleName and the int variable
 * named dialogTypeName. A type of 0 checks the title against CollectionData.instance.cartoons2,
 * and a type of 1 checks it against bloodCells. If the title is found, every bool variable named
 * treasureBoxStateBoolName is set to true. The bool is only ever raised, never cleared. Nothing
 * changes when CollectionData.instance is null, the title is empty, or the type is any other
 * value.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CollectionStore : MonoBehaviour
{
    /// <summary>
    /// The three names below must match the FSM variable names exactly, because each lookup
    /// compares them by string equality.
    /// </summary>
    [Header("宝箱开关状态布尔值变量的名字")]
    public string treasureBoxStateBoolName = "isOpen";

    [Header("标题变量的名字")]
    public string treasureBoxCartoonTitleName = "CartoonTitle";

    [Header("收集物类型变量的名字")]
    public string dialogTypeName = "DialogType";

    private void Awake()
    {
        ReadSwitchBoolToTreasureBox();
    }

    public void ReadSwitchBoolToTreasureBox()
    {
        // A PlayMakerFSM is needed on the same GameObject. Each array is filtered by variable
        // type, so the casts in the foreach loops below match their elements.
        PlayMakerFSM fsm = GetComponent<PlayMakerFSM>();
        NamedVariable[] bools = fsm.FsmVariables.GetNamedVariables(VariableType.Bool);
        NamedVariable[] strings = fsm.FsmVariables.GetNamedVariables(VariableType.String);
        NamedVariable[] ints = fsm.FsmVariables.GetNamedVariables(VariableType.Int);
        foreach (FsmString cartoonTitleName1 in strings)
        {
            if (cartoonTitleName1.Name == treasureBoxCartoonTitleName)
            {
                foreach (FsmInt dialogtypeName1 in ints)
                {
                    if (dialogtypeName1.Name == dialogTypeName)
                    {
                        // For example, type 0 with title "A" sets the bool only if cartoons2 has
                        // the key "A".
                        if (dialogtypeName1.Value == 0)
                        {
                            if (CollectionData.instance == null)
                            {
                                return;
                            }
                            if (!string.IsNullOrEmpty(cartoonTitleName1.Value) && CollectionData.instance.cartoons2.ContainsKey(cartoonTitleName1.Value))
                            {
                                foreach (FsmBool treasureBoxStateBoolName1 in bools)
                                {
                                    if (treasureBoxStateBoolName1.Name == treasureBoxStateBoolName)
                                    {
                                        treasureBoxStateBoolName1.Value = true;
                                    }
                                }
                            }
                        }
                        else if (dialogtypeName1.Value == 1)
                        {
                            if (CollectionData.instance == null)
                            {
                                return;
                            }
                            if (!string.IsNullOrEmpty(cartoonTitleName1.Value) && CollectionData.instance.bloodCells.ContainsKey(cartoonTitleName1.Value))
                            {
                                foreach (FsmBool treasureBoxStateBoolName1 in bools)
                                {
                                    if (treasureBoxStateBoolName1.Name == treasureBoxStateBoolName)
                                    {
                                        treasureBoxStateBoolName1.Value = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

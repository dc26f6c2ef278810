/*
 * A two-position switch that toggles status each time the player acts on it and tells its
 * PlayMaker FSM the new position by name. changing blocks input between animateChange and
 * completeChange. act toggles at once and hides the hint, and showHint offers insert or remove for
 * battery slots and a generic hint for every other type.
 */
using UnityEngine;

public class TwoWaySwitch : MonoBehaviour, IInteractiveObject, IInteractiveHint
{
    public enum Status
    {
        Original, // pointed in the original direction
        Altered, // pointed in the altered direction
        /// <summary>
        /// Default and Normal are aliases, so both have the same value as Original.
        /// </summary>
        Default = Original,
        Normal = Original,
    }

    public enum Type
    {
        Default,
        WallChestVertical,
        WallRotor,
        BatterySlot,
        BigFanSwitch
    }

    public Status status;
    public Type type;
    public Transform playerPos;

    public bool changing { get; private set; }

    private PlayMakerFSM fsm;

    void Start()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }

    public void animateChange()
    {
        // A repeat call while changing is ignored; only completeChange clears the flag.
        if (changing)
            return;

        changing = true;
    }

    public void completeChange()
    {
        changing = false;
        // XOR with Altered (1) flips between the two values: Original 0 becomes 1, and Altered 1
        // becomes 0.
        status = status ^ Status.Altered;
        if (fsm != null)
        {
            // The FSM receives the toggled status's enum name as its event.
            fsm.SendEventDYVersion(status.ToString());
        }
    }

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.TwoWaySwitch;
    }

    public bool isReceivingInput()
    {
        return !changing;
    }

    public void act(UnityEngine.Object sender)
    {
        completeChange();
        GameUI.instance.hideHint(this);
    }

    public Transform getPlayerPos()
    {
        return playerPos;
    }

    public void showHint()
    {
        switch (type)
        {
            default:
                GameUI.instance.showHint(this, HintDataDefinition.TwoWaySwitchOperate);
                break;

            case Type.BatterySlot:
                if (status == Status.Original)
                {
                    GameUI.instance.showHint(this, HintDataDefinition.TwoWaySwitchBatterySlotInsert);
                }
                else
                {
                    GameUI.instance.showHint(this, HintDataDefinition.TwoWaySwitchBatterySlotRemove);
                }
                break;
        }
    }
}

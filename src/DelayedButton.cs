/*
 * An interactive button that fires a PlayMaker event when acted on, then refuses input for
 * delayToReenable seconds before giving control back to the player. act starts the timer, Update
 * advances and ends it, and isReceivingInput reports the blocked state to whoever drives
 * interaction.
 */
using UnityEngine;

public class DelayedButton : MonoBehaviour, IInteractiveObject, IInteractiveHint
{
    public enum Type
    {
        Default,
        SpiderKill,
        LightEnergy,
        RunOnce,
        TreasureBox,
        BigFanOpen,
        BigFanClockwise,
        BigFanCounterClockwise,
        TimingButton,
    }

    // public
    public string eventName = "Triggered";
    public float delayToReenable = 1.0f;
    public Type type;
    public Transform playerPos;

    // properties
    public bool delaying { get; protected set; }

    // private
    private PlayMakerFSM fsm;
    private float currentTime;

    void Start()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }

    // Update is called once per frame
    void Update()
    {
        if (delaying)
        {
            currentTime += Time.deltaTime;
            // With the default 1.0 delay at 60 fps, control comes back after roughly sixty frames;
            // a zero or negative delay returns it on the next frame.
            if (currentTime >= delayToReenable)
            {
                delaying = false;
                Const.PlayerEnableControl();
            }
        }

        // This runs after the timer step, so the frame that ends the delay leaves the hint alone;
        // TreasureBox keeps its hint visible throughout.
        if (delaying && type != Type.TreasureBox)
        {
            GameUI.instance.hideHint(this);
        }
    }

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.DelayedButton;
    }

    public bool isReceivingInput()
    {
        return !delaying;
    }

    public void act(UnityEngine.Object sender)
    {
        // Without an FSM on this object the press does nothing and input stays open.
        if (fsm != null)
        {
            fsm.SendEventDYVersion(eventName);
            delaying = true;
            currentTime = 0;
        }
    }

    public void reset()
    {
        // This clears the block without calling PlayerEnableControl, unlike the timer path in
        // Update.
        if (delaying)
        {
            delaying = false;
            GameUI.instance.hideHint(this);
        }
    }

    public Transform getPlayerPos()
    {
        return playerPos;
    }

    public void showHint()
    {
        GameUI.instance.showHint(this, HintDataDefinition.DelayedButtonOperate);
    }

}

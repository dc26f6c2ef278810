/*
 * Follows the same press-and-block pattern as a delayed button, but the timer is a fixed 99999
 * seconds, so after act the object stays blocked and keeps hiding its hint until OnEnable clears
 * the state.
 */
using UnityEngine;

public class DodgeOperate : MonoBehaviour, IInteractiveObject, IInteractiveHint
{

    // public
    public string eventName = "Triggered";
    /// <summary>
    /// This is private, so the inspector cannot shorten it, and the timer branch in Update only
    /// fires after this many seconds of accumulated frame time.
    /// </summary>
    private float delayToReenable = 99999;

    // properties
    public bool delaying { get; protected set; }

    // private
    private PlayMakerFSM fsm;
    private float currentTime;

    /// <summary>
    /// Re-enabling the object is what makes it interactive again after a press.
    /// </summary>
    private void OnEnable()
    {
        delaying = false;
        currentTime = 0;
    }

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
            if (currentTime >= delayToReenable)
            {
                delaying = false;
                Const.PlayerEnableControl();
            }
        }

        if (delaying)
        {
            GameUI.instance.hideHint(this);
        }
    }

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.DodgeOperate;
    }

    public bool isReceivingInput()
    {
        return !delaying;
    }

    public void act(UnityEngine.Object sender)
    {
        if (fsm != null)
        {
            fsm.SendEventDYVersion(eventName);
            delaying = true;
            currentTime = 0;
        }
    }

    public Transform getPlayerPos()
    {
        // The object's own transform is reported as the player position.
        return transform;
    }

    public void showHint()
    {
        GameUI.instance.showHint(this, HintDataDefinition.None);
    }
}

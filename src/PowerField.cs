/*
 * Forwards trigger enter, stay and exit of colliders tagged targetTag as events to a PlayMaker FSM
 * named targetFSMName on that collider's object. Subclasses change the protected names in their
 * constructors. An empty event name turns that callback off, and a missing FSM or event is logged
 * as an error instead of sent.
 */
using UnityEngine;

public class PowerField : MonoBehaviour
{
    protected string targetTag = "Untagged";
    protected string targetFSMName = "FSM";
    protected string enterEventName = "enter";
    protected string stayEventName = "stay";
    protected string exitEventName = "exit";

    public void sendEvent(Component target, string eventName)
    {
        PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(target.gameObject, targetFSMName);

        if (fsm)
        {
            // Checking HasEvent first turns a misspelled event into a logged error that names the
            // object.
            if (fsm.Fsm.HasEvent(eventName))
            {
                fsm.SendEvent(eventName);
            }
            else
            {
                Debug.LogError("No \"" + eventName + "\" event on PlayMakerFSM named \"" + targetFSMName + "\" on " + target.tag + " " + target.name + ".");
            }
        }
        else
        {
            Debug.LogError("No PlayMakerFSM named \"" + targetFSMName + "\" on " + target.tag + " " + target.name + ".");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == targetTag && !string.IsNullOrEmpty(enterEventName))
        {
            sendEvent(other, enterEventName);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Unity calls this every physics step while the overlap lasts, so a stay event repeats for
        // as long as the object is inside.
        if (other.tag == targetTag && !string.IsNullOrEmpty(stayEventName))
        {
            sendEvent(other, stayEventName);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == targetTag && !string.IsNullOrEmpty(exitEventName))
        {
            sendEvent(other, exitEventName);
        }
    }
}

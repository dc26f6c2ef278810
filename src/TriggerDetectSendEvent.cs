/*
 * Forwards trigger enter and exit to a PlayMaker FSM as configurable events, filtering the other
 * collider by layer name or by tag.
 */
using UnityEngine;

public class TriggerDetectSendEvent : MonoBehaviour
{
    #region Params

    [SerializeField]
    private PlayMakerFSM AdsorbStickSwordFSM;
    [SerializeField]
    private string ENTER_EVENT_NAME;
    [SerializeField]
    private string EXIT_EVENT_NAME;
    [SerializeField]
    private bool IsLayer;
    [SerializeField]
    private string LAYER;
    [SerializeField]
    private bool IsTag;
    [SerializeField]
    private string TAG;

    #endregion

    #region Events

    private void OnTriggerEnter(Collider other)
    {
        // Layer filtering takes priority: when IsLayer is set, TAG is ignored, and when neither
        // flag is set no event is sent.
        if (IsLayer)
        {
            // LAYER is resolved with NameToLayer on every call; an unknown name gives -1, which
            // matches no object.
            if (other.gameObject.layer == LayerMask.NameToLayer(LAYER))
            {
                AdsorbStickSwordFSM.SendEvent(ENTER_EVENT_NAME);
            }
        }
        else if (IsTag)
        {
            if (other.gameObject.tag == TAG)
            {
                AdsorbStickSwordFSM.SendEvent(ENTER_EVENT_NAME);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (IsLayer)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer(LAYER))
            {
                AdsorbStickSwordFSM.SendEvent(EXIT_EVENT_NAME);
            }
        }
        else if (IsTag)
        {
            if (other.gameObject.tag == TAG)
            {
                AdsorbStickSwordFSM.SendEvent(EXIT_EVENT_NAME);
            }
        }
    }

    #endregion
}

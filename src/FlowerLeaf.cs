/*
 * Counts sword objects resting on this leaf's ground and tells the leaf's FSM when the first one
 * arrives and the last one leaves. Trigger enter and exit adjust cntSword, hasSword keeps each
 * transition to a single event, and every arriving sword also spawns a pooled particle just below
 * it.
 */
using UnityEngine;

public class FlowerLeaf : MonoBehaviour
{

    private const string strSwordTag = "Sword";
    private const string strSwordFSM = "爆炸光剑";
    private const string strLocator = "定位点";
    private const string strFSM = "FSM";
    private const string strEnterEvent = "enter";
    private const string strExitEvent = "exit";

    public Transform tfGround;
    public int cntSword;
    public bool hasSword;
    public GameObject particlePrefab;

    private PlayMakerFSM fsm;

    private void Start()
    {
        cntSword = 0;
        hasSword = false;
        fsm = PlayMakerExtension.FindFSM(gameObject, strFSM);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Swords inside enter again on re-enable, so the count and flag start over.
        cntSword = 0;
        hasSword = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isSwordOnGround(other.gameObject))
        {
            cntSword++;
            // Going from 0 to 1 sends enter; a second sword only raises the count.
            if (cntSword > 0 && !hasSword)
            {
                hasSword = true;
                fsm.SendEvent(strEnterEvent);
            }


            // The particle is placed 0.55 units below the sword's position and has no parent.
            Vector3 pos = other.transform.position + new Vector3(0, -0.55f, 0);
            Const.getPool(particlePrefab).FastInstantiate(pos, Quaternion.identity, null);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (isSwordOnGround(other.gameObject))
        {
            cntSword--;
            // Exit is sent only when the count drops below 1: 2 to 1 keeps the state, 1 to 0 sends
            // exit.
            if (cntSword < 1 && hasSword)
            {
                hasSword = false;
                fsm.SendEvent(strExitEvent);
            }
        }
    }

    private bool isSwordOnGround(GameObject go)
    {
        if (go.CompareTag(strSwordTag))
        {
            // A Sword-tagged object counts only when the GameObject held in the strLocator
            // variable of its strSwordFSM FSM lies inside tfGround's hierarchy.
            if (PlayMakerExtension.FindFSM(go, strSwordFSM).Fsm.GetFsmGameObject(strLocator).Value.transform.IsChildOf(tfGround))
            {
                return true;
            }
        }
        return false;
    }
}

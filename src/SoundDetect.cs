/*
 * Tracks enemies with a Rigidbody inside this object's sphere trigger. Each frame, every one with
 * a clear line to this object is marked in its parent's hearing FSM as having heard a sound:
 * IsAudible is set true, and the source position and current time are recorded. Turning the sphere
 * collider off empties the list, so the collider works as the on/off switch.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundDetect : MonoBehaviour {

    [SerializeField, Header("玩家周围警戒小怪")]
    List<GameObject> GuardEnemys;
    //发声后小怪
    const string strVarTarget = "target";
    const string strEvtNotify = "Notify";
    const string strFSMName = "听觉控制";
    const string strEvtEnter = "enter";

    int enemyLayer;
    PlayMakerFSM targetFSM;

    const string strIsAudible = "IsAudible";
    HutongGames.PlayMaker.FsmBool varIsAudible;
    const string strPosSource = "posSource";
    HutongGames.PlayMaker.FsmVector3 varPosSource;
    const string strFltAudibleTime = "FltAudibleTime";
    HutongGames.PlayMaker.FsmFloat varFltAudibleTime;

    SphereCollider collider;

    void Start()
    {

        GuardEnemys = new List<GameObject>();
        enemyLayer = LayerMask.NameToLayer("Enemy");
        collider = transform.GetComponent<SphereCollider>();
    }

    void Update()
    {
        // Clearing here drops enemies that were still listed when the collider was switched off.
        if (!collider.enabled)
        {
            GuardEnemys.Clear();
        }

        // Walking backwards means a removal does not shift any entry that has yet to be checked.
        for (int i = GuardEnemys.Count - 1; i >= 0; i--)
        {
            if (GuardEnemys[i] == null || !GuardEnemys[i].activeInHierarchy)
            {
                GuardEnemys.Remove(GuardEnemys[i]);
            }
        }

        for (int i = 0; i < GuardEnemys.Count; i++)
        {
            // Layer mask 1 covers only layer 0, so only colliders on that layer block the sound.
            // Linecast returns true when something is hit.
            if (!Physics.Linecast(transform.position, GuardEnemys[i].transform.position, 1))//没有障碍物
            {
                // The FSM is looked up on the parent, so each tracked collider needs a parent that
                // carries the FSM named by strFSMName.
                targetFSM = GuardEnemys[i].transform.parent.gameObject.FindFSM(strFSMName);

                varIsAudible = targetFSM.Fsm.GetFsmBool(strIsAudible);
                varIsAudible.Value = true;
                varPosSource = targetFSM.Fsm.GetFsmVector3(strPosSource);
                varPosSource.Value = transform.position;
                varFltAudibleTime = targetFSM.Fsm.GetFsmFloat(strFltAudibleTime);
                // Time.time is refreshed every frame for as long as the enemy stays audible.
                varFltAudibleTime.Value = Time.time;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == enemyLayer && other.GetComponent<Rigidbody>() != null)
        {
            // Each enter adds one entry and each exit removes one, with no duplicate check.
            GuardEnemys.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == enemyLayer && other.GetComponent<Rigidbody>() != null)
        {
            GuardEnemys.Remove(other.gameObject);
        }
    }
}

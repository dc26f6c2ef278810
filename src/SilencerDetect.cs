/*
 * Tracks enemies inside this trigger, meaning objects on the Enemy layer that have a Seeker
 * component. Every frame it sends each one a hitaction event, together with the countdown
 * percentage read from this object's PlayMaker FSM. Destroyed or inactive entries are pruned while
 * the list is walked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SilencerDetect : MonoBehaviour {

    [SerializeField]
    List<GameObject> EnemyGroup;//封印阵侦测范围

    PlayMakerFSM sourceFSM;
    HutongGames.PlayMaker.FsmFloat countdownPercentage;

    const string strFloatName = "倒计时百分比";

    void Start()
    {
        EnemyGroup = new List<GameObject>();
        sourceFSM = GetComponent<PlayMakerFSM>();
        // Caching the FsmFloat reference lets Update read its live value each frame without
        // another lookup.
        countdownPercentage = sourceFSM.Fsm.GetFsmFloat(strFloatName);
    }
    

    void OnEnable()
    {
        EnemyGroup.Clear();
    }

    void Update()
    {
        for (int i = 0; i < EnemyGroup.Count; i++)
        {
            if (EnemyGroup[i] == null || !EnemyGroup[i].activeInHierarchy)
            {
                // Stepping i back makes the next pass revisit this slot, which now holds the
                // element that followed.
                EnemyGroup.RemoveAt(i);
                i--;
                continue;
            }

            // EventData is static and shared with every sender, so it is refilled before each
            // send.
            HutongGames.PlayMaker.Fsm.EventData.StringData = "被定";
            HutongGames.PlayMaker.Fsm.EventData.FloatData = countdownPercentage.Value;

            EnemyGroup[i].FindFSM("FSM").SendEventDYVersion("hitaction");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy") && other.GetComponent<Seeker>() != null)
        {
            // The Contains check keeps the same object from being listed twice.
            if (!EnemyGroup.Contains(other.gameObject))
            {
                EnemyGroup.Add(other.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Enemy") && other.GetComponent<Seeker>() != null)
        {
            if (EnemyGroup.Contains(other.gameObject))
            {
                EnemyGroup.Remove(other.gameObject);
            }
        }
    }
}

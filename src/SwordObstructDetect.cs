/*
 * Follows a rolling log and pauses it while a sword is inside this trigger. Update stops the log's
 * FSM when a tracked sword is present and the log is moving, and resumes it once none remain.
 * Swords whose aim point is parented to RollingWoods are not tracked. While the player is inside,
 * the trigger also passes the player object to the log's FSM.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwordObstructDetect : MonoBehaviour
{
    public PlayMakerFSM RollingLogFSM;
    public Transform RollingWoods;
    private List<GameObject> SwordGroup;
    private readonly string NAME_ISMOVING = "IsMoving";
    private readonly string NAME_PLAYER = "Player";
    private readonly string NAME_BOMBSWORD = "爆炸光剑";
    private readonly string NAME_AIMPOINT = "定位点";
    private readonly string EVENT_STOP = "暂停";
    private readonly string EVENT_RESUME = "恢复";
    private readonly string TAG_SWORD = "Sword";


    void Start()
    {
        SwordGroup = new List<GameObject>();
    }

    void Update()
    {
        // Moved onto the log every frame so the trigger travels with it.
        transform.position = RollingLogFSM.transform.position;
        // Destroyed swords raise no OnTriggerExit, so they are dropped here.
        SwordGroup.RemoveAll(item => item == null);
        foreach (GameObject item in SwordGroup)
        {
            if (item != null && RollingLogFSM.FsmVariables.GetFsmBool(NAME_ISMOVING).Value)
            {
                // IsMoving is cleared before the event, so the stop is sent once rather than every
                // frame.
                RollingLogFSM.FsmVariables.GetFsmBool(NAME_ISMOVING).Value = false;
                RollingLogFSM.SendEvent(EVENT_STOP);
                return;
            }
        }
        // Resumes only when the list is empty and the log is stopped, so the resume is also sent
        // once per stop.
        if (SwordGroup.Count == 0 && !RollingLogFSM.FsmVariables.GetFsmBool(NAME_ISMOVING).Value)
        {
            RollingLogFSM.FsmVariables.GetFsmBool(NAME_ISMOVING).Value = true;
            RollingLogFSM.SendEvent(EVENT_RESUME);
            return;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_SWORD && !SwordGroup.Contains(other.gameObject) && other.gameObject.FindFSM(NAME_BOMBSWORD).FsmVariables.GetFsmGameObject(NAME_AIMPOINT).Value.transform.parent != RollingWoods)
        {
            SwordGroup.Add(other.gameObject);
        }
        if (other.gameObject.tag == NAME_PLAYER)
        {
            RollingLogFSM.FsmVariables.GetFsmGameObject(NAME_PLAYER).Value = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == NAME_PLAYER)
        {
            RollingLogFSM.FsmVariables.GetFsmGameObject(NAME_PLAYER).Value = null;
        }
        if (other.gameObject.tag == TAG_SWORD && SwordGroup.Contains(other.gameObject))
        {
            SwordGroup.Remove(other.gameObject);
        }
    }
}

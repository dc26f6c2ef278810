/*
 * Passes trigger contacts with objects tagged Phantom on to their FunctionBlock, handing over the
 * UI aim point and then signalling entry, and signalling exit when the contact ends.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class PhantomDetect : MonoBehaviour
{
    public GameObject AimPoint;                 //UI的目标点
    readonly string PHANTOM_TAG = "Phantom";    //幻影的Tag
    readonly string FSM_NAME = "计数FSM";        //轻量级状态机的名字
    readonly string EVENT_ENTER = "Enter";      //进入这个幻影块的触发事件
    readonly string EVENT_EXIT = "Exit";        //离开这个幻影块的触发事件
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == PHANTOM_TAG)
        {
            // The aim point is set first so that it is already in place when BlockEnter runs.
            other.GetComponent<FunctionBlock>().AimPoint = AimPoint;
            other.GetComponent<FunctionBlock>().BlockEnter();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == PHANTOM_TAG)
        {
            other.GetComponent<FunctionBlock>().BlockExit();
        }
    }
}

/*
 * Collects the parents of Sword-tagged colliders inside this trigger. ClearAllSword sends each
 * one's SwordDetect FSM the Destruct event. After 0.1 s it rebuilds PlayerConst.LinePointArray
 * from the non-null swords in FastenSwordGather. Prim grows a tree from the first sword by
 * repeatedly linking the closest remaining sword to any already linked one. The array is then
 * padded with null to 29 entries.
 */
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;

using UnityEngine;
//用于清除指定的相同属性的武器

public class ClearAllSpecifySword : MonoBehaviour
{
    private static readonly string EVENT_DESTRUCT = "Destruct";
    private readonly string TAG_SWORD = "Sword";
    private readonly string NAME_SWORDDETECT = "SwordDetect";
    private readonly string NAME_BOMBSWORD = "爆炸光剑";
    private readonly string NAME_AIMPOINT = "定位点";

    public List<GameObject> NeedDeleteSwordGather;

    private void Start()
    {
        NeedDeleteSwordGather.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_SWORD)
        {
            // A parent with two Sword colliders is added twice, and each exit removes one
            // occurrence.
            NeedDeleteSwordGather.Add(other.transform.parent.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == TAG_SWORD)
        {
            NeedDeleteSwordGather.Remove(other.transform.parent.gameObject);
        }
    }

    //清除NeedDeleteSwordGather内所有的光剑，并应当考虑光剑处于绑定状态或非绑定状态。绑定与非绑定状态下的处理都在有色光剑中处理，这边只发事件
    public void ClearAllSword()
    {
        for (int i = 0; i < NeedDeleteSwordGather.Count; i++)
        {
            //LightSwordFSM中这仅仅是一个发送事件的机制，不能进行任何处理
            NeedDeleteSwordGather[i].transform.Find(NAME_SWORDDETECT).gameObject.FindFSM(NAME_BOMBSWORD).SendEvent(EVENT_DESTRUCT);
        }
        NeedDeleteSwordGather.Clear();
        StartCoroutine(testCoroutine());
    }

    private void Prim(int index, List<GameObject> SwordGather, List<GameObject> LineGather)
    {
        if (SwordGather.Count == 0)
        {
            return;
        }
        // Picks the shortest distance over every pair of a linked and an unlinked sword, records
        // it as one line, moves that sword into the linked set and recurses until none remain,
        // giving n−1 lines for n swords. For example, with root A at 0, B at 1 and C at 3: A–B (1)
        // comes first, then B–C (2) beats A–C (3).
        float temp = 99999f;
        GameObject near = null, farest = null;
        for (int i = 0; i < LineGather.Count; i++)
        {
            for (int j = 0; j < SwordGather.Count; j++)
            {
                float temp_ = Vector3.Distance(LineGather[i].transform.position, SwordGather[j].transform.position);
                if (temp_ < temp)
                {
                    temp = temp_;
                    near = LineGather[i];
                    farest = SwordGather[j];
                }
            }
        }
        PlayerConst.LinePointArray.Add(new PlayerConst.LineDrawPoints(near, farest));
        index++;
        LineGather.Add(farest);
        SwordGather.Remove(farest);
        Prim(index, SwordGather, LineGather);
    }

    private IEnumerator testCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        List<GameObject> LineGather = new List<GameObject>();
        List<GameObject> SwordGather = Const.playerGlobalVariableAgent.FastenSwordGather.FindAll(s => s != null);///不能直接赋引用，里面有remove函数
        // The first remaining sword, if any, becomes the tree root.
        if (SwordGather.Count > 0)
        {
            LineGather.Add(SwordGather[0]);
            SwordGather.Remove(SwordGather[0]);
        }
        PlayerConst.LinePointArray.Clear();
        Prim(0, SwordGather, LineGather);
        // Padding only adds entries, so an array already holding 29 or more is left as it is.
        while (PlayerConst.LinePointArray.Count < 29)
        {
            PlayerConst.LinePointArray.Add(null);
        }
    }
}

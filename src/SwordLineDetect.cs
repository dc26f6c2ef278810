/*
 * When a sword is enabled, it is registered in the player agent's FastenSwordGather, and
 * PlayerConst.LinePointArray is rebuilt as line segments joining all live swords. If exactly 20
 * removable swords already exist, the earliest removable one is told to destruct and is dropped
 * before the new sword is added. Prim builds the segments as a minimum spanning tree: starting
 * from the first sword, it repeatedly joins the nearest unlinked sword. On disable, a sword marked
 * not deletable unregisters itself and destroys its parent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SwordLineDetect : MonoBehaviour
{
    #region Params

    #region GameObject

    /// <summary>
    /// Swords not yet joined to the tree; Prim empties it.
    /// </summary>
    private List<GameObject> SwordGather;
    /// <summary>
    /// Swords already in the tree; each Prim step joins one sword from SwordGather to its nearest
    /// member here.
    /// </summary>
    private List<GameObject> LineGather;
    private readonly string NAME_GAMEPLAYER = "GamePlayer";
    private readonly string NAME_SWORDDETECT = "SwordDetect";
    private readonly string NAME_BOMBSWORD = "爆炸光剑";

    #endregion

    /// <summary>
    /// When true, the sword counts toward the 20-sword cap and may be destructed; when false, it is
    /// exempt and destroys its parent on disable.
    /// </summary>
    public bool CanBeDelete = true;
    private readonly string EVENT_DESTRUCT = "Destruct";

    #endregion

    #region Events

    void OnEnable()
    {
        // With no cached agent, the agent is looked up on the GamePlayer object; the rest of this
        // branch mirrors the else branch.
        if (Const.playerGlobalVariableAgent == null) //代理类
        {
            PlayerGlobalVariableAgent playVar = GameObject.Find(NAME_GAMEPLAYER).GetComponent<PlayerGlobalVariableAgent>();
            LineGather = new List<GameObject>();
            // FindAll copies only non-null entries, so destroyed swords are left out of the count
            // and the tree while they remain in FastenSwordGather.
            SwordGather = playVar.FastenSwordGather.FindAll(s => s != null);
            // With no other swords, the new one is only registered; no segments are built and
            // LinePointArray is left unchanged.
            if (SwordGather.Count == 0)
            {
                playVar.FastenSwordGather.Add(this.gameObject);
            }
            else
            {
                int count = 0;
                for (int iter = 0; iter < SwordGather.Count; iter++)
                {
                    if (SwordGather[iter] != null && SwordGather[iter].GetComponent<SwordLineDetect>().CanBeDelete)
                    {
                        count++;
                    }
                }
                // The cap applies only at exactly 20, and the break means at most one sword, the
                // earliest removable one, is destructed per enable.
                if (count == 20)
                {
                    for (int iter = 0; iter < SwordGather.Count; iter++)
                    {
                        if (SwordGather[iter] != null && SwordGather[iter].GetComponent<SwordLineDetect>().CanBeDelete)
                        {
                            PlayMakerFSM sword = SwordGather[iter].transform.parent.Find(NAME_SWORDDETECT).gameObject.FindFSM(NAME_BOMBSWORD);
                            sword.SendEvent(EVENT_DESTRUCT);
                            playVar.FastenSwordGather.Remove(SwordGather[iter]);
                            SwordGather.Remove(SwordGather[iter]);
                            break;
                        }
                    }
                }
                playVar.FastenSwordGather.Add(this.gameObject);
                SwordGather.Add(this.gameObject);
                // The tree is rooted at the first surviving sword; e.g. with A, B and the new C, A
                // moves to LineGather and Prim then joins B and C.
                LineGather.Add(SwordGather[0]);
                SwordGather.Remove(SwordGather[0]);
                PlayerConst.LinePointArray.Clear();
                // Prim adds one segment per remaining sword, so n swords give n-1 segments; the
                // loop then pads with nulls to 29 entries, e.g. 5 swords give 4 segments and 25
                // nulls.
                Prim(0);
                while (PlayerConst.LinePointArray.Count < 29)
                {
                    PlayerConst.LinePointArray.Add(null);
                }
            }
        }
        else
        {
            LineGather = new List<GameObject>();
            SwordGather = Const.playerGlobalVariableAgent.FastenSwordGather.FindAll(s => s != null);
            if (SwordGather.Count == 0)
            {
                Const.playerGlobalVariableAgent.FastenSwordGather.Add(this.gameObject);
            }
            else
            {
                int count = 0;
                for (int iter = 0; iter < SwordGather.Count; iter++)
                {
                    if (SwordGather[iter].GetComponent<SwordLineDetect>().CanBeDelete)
                    {
                        count++;
                    }
                }
                if (count == 20)
                {
                    for (int iter = 0; iter < SwordGather.Count; iter++)
                    {
                        if (SwordGather[iter].GetComponent<SwordLineDetect>().CanBeDelete)
                        {
                            PlayMakerFSM sword = SwordGather[iter].transform.parent.Find(NAME_SWORDDETECT).gameObject.FindFSM(NAME_BOMBSWORD);
                            sword.SendEvent(EVENT_DESTRUCT);
                            Const.playerGlobalVariableAgent.FastenSwordGather.Remove(SwordGather[iter]);
                            SwordGather.Remove(SwordGather[iter]);
                            break;
                        }
                    }
                }
                Const.playerGlobalVariableAgent.FastenSwordGather.Add(this.gameObject);
                SwordGather.Add(this.gameObject);
                LineGather.Add(SwordGather[0]);
                SwordGather.Remove(SwordGather[0]);
                PlayerConst.LinePointArray.Clear();
                Prim(0);
                while (PlayerConst.LinePointArray.Count < 29)
                {
                    PlayerConst.LinePointArray.Add(null);
                }
            }
        }
    }

    void OnDisable()
    {
        if (Const.playerGlobalVariableAgent != null)
        {
            // Only swords that are exempt from the cap and still registered are removed and have
            // their parent destroyed.
            if (!CanBeDelete && Const.playerGlobalVariableAgent.FastenSwordGather.Contains(this.gameObject))
            {
                Const.playerGlobalVariableAgent.FastenSwordGather.Remove(this.gameObject);
                Destroy(this.transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Each call scans every linked and unlinked pair for the shortest distance, records that pair
    /// as a segment, moves the target into LineGather and recurses until SwordGather is empty.
    /// Recursion depth equals the number of swords joined.
    /// </summary>
    void Prim(int index)
    {
        if (SwordGather.Count == 0)
            return;
        float minDistance = 99999;
        GameObject start = null;
        GameObject target = null;
        for (int iter = 0; iter < LineGather.Count; iter++)
        {
            for (int inner = 0; inner < SwordGather.Count; inner++)
            {
                float distance = Vector3.Distance(LineGather[iter].transform.position, SwordGather[inner].transform.position);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    start = LineGather[iter];
                    target = SwordGather[inner];
                }
            }
        }
        PlayerConst.LinePointArray.Add(new PlayerConst.LineDrawPoints(start, target));
        index++;
        LineGather.Add(target);
        SwordGather.Remove(target);
        Prim(index);
    }
    #endregion

    #region Local

    private System.Collections.IEnumerator testCoroutine(GameObject sword)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        PlayMakerFSM fsm = sword.transform.parent.Find(NAME_SWORDDETECT).gameObject.FindFSM(NAME_BOMBSWORD);
        fsm.SendEvent(EVENT_DESTRUCT);
    }
    #endregion

}

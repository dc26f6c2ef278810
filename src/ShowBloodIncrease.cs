/*
 * Animates a newly collected blood cell into one of three health slots, then tells the player to
 * gain health. JudgeMoveWhichCell shows the slots already filled and picks the next free one.
 * Delay records the cell, places the slot at mBloodCell's position and starts a 0.6 s move.
 * ChangeToRed then moves the slot to its saved position over 1.2 s, and Change lights its
 * particles and sends AddBlood to the player's state machine. InGameDialogController.animatorOver
 * stays false from Delay until Change. OnEnable switches off all three slot particle effects.
 */
using System.Collections;
using UnityEngine;
using PlayMaker;

/// <summary>
/// 该脚本挂载到“卡片和血块演示控制”游戏对象上
/// </summary>
public class ShowBloodIncrease : MonoBehaviour
{
    public GameObject mBloodCell;

    public GameObject bloodCell01;
    public GameObject bloodCell02;
    public GameObject bloodCell03;

    private GameObject particleSystem;

    private Vector3 pos;

    private int i;

    void OnEnable()
    {
        bloodCell01.transform.Find("DAQ-FX-UI-HPParticle System").gameObject.SetActive(false);
        bloodCell02.transform.Find("DAQ-FX-UI-HPParticle System").gameObject.SetActive(false);
        bloodCell03.transform.Find("DAQ-FX-UI-HPParticle System").gameObject.SetActive(false);
    }

    void InitBlood()
    {
        // The slot count cycles every three cells and is read before the new cell is recorded. For
        // example, 4 collected cells give 4 % 3 = 1, so only the first slot shows.
        i = CollectionData.instance.bloodCells.Count % 3;

        switch (i)
        {
            case 0:
                bloodCell01.SetActive(false);
                bloodCell02.SetActive(false);
                bloodCell03.SetActive(false);
                break;
            case 1:
                bloodCell01.SetActive(true);
                bloodCell02.SetActive(false);
                bloodCell03.SetActive(false);
                break;
            case 2:
                bloodCell01.SetActive(true);
                bloodCell02.SetActive(true);
                bloodCell03.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void JudgeMoveWhichCell(string title)
    {
        InitBlood();
        // The slot after the highest visible one is filled; with no slot visible, the first one is
        // used.
        if (bloodCell02.activeSelf)
        {
            bloodCell03.SetActive(true);
            Delay(title, bloodCell03);
        }
        else if (bloodCell01.activeSelf)
        {
            bloodCell02.SetActive(true);
            Delay(title, bloodCell02);
        }
        else
        {
            bloodCell01.SetActive(true);
            Delay(title, bloodCell01);
        }
    }

    public void Delay(string title, GameObject obj)
    {
        obj.SetActive(true);
        InGameDialogController.animatorOver = false;
        CollectionData.instance.IncreaseBloodCellNumber(title); //增加血量
        // pos is a single shared field, so it holds the home position of the most recently started
        // slot.
        pos = obj.transform.position;
        obj.transform.position = mBloodCell.transform.position;


        Hashtable ht = new Hashtable();

        ht.Add("time", .6f);
        ht.Add("ignoretimescale", true);
        ht.Add("oncomplete", "ChangeToRed");
        ht.Add("oncompleteparams", obj);
        // iTween calls the named method on this object with obj when each move completes, chaining
        // Delay to ChangeToRed and then to Change. ignoretimescale keeps the moves running while
        // the game is paused.
        ht.Add("oncompletetarget", this.gameObject);

        iTween.MoveFrom(obj, ht);
    }

    public void ChangeToRed(GameObject obj)
    {
        Hashtable ht = new Hashtable();

        ht.Add("time", 1.2f);
        ht.Add("position", pos);
        ht.Add("ignoretimescale", true);
        ht.Add("oncomplete", "Change");
        ht.Add("oncompleteparams", obj);
        ht.Add("oncompletetarget", this.gameObject);


        iTween.MoveTo(obj, ht);
    }

    public void Change(GameObject obj)
    {
        particleSystem = obj.transform.Find("DAQ-FX-UI-HPParticle System").gameObject;
        particleSystem.SetActive(true);

        // Health is added by sending AddBlood to the player's state machine, found by name.
        PlayMakerFSM playerOtherFSM = Const.player.FindFSM("消息转发");
        playerOtherFSM.SendEvent("AddBlood");

        InGameDialogController.animatorOver = true;
    }
}

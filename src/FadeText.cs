/*
 * On Start, fades this object and its children in to full alpha over time seconds; iTween's
 * completion callback then runs Change_02, which fades them back to zero after delayTime. The
 * object destroys itself when disabled.
 */
using System.Collections;
using UnityEngine;

public class FadeText : MonoBehaviour
{
    /// <summary>
    /// Hidden from the Inspector, so time and delayTime stay 0 unless code sets them before Start.
    /// </summary>
    [HideInInspector]
    public float time;
    [HideInInspector]
    public float delayTime;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    void Start()
    {
        Change_01();
    }
    private void OnDisable()
    {
        Destroy(gameObject);
    }
    public void Change_01()
    {
        Hashtable table = new Hashtable();
        table.Add("alpha", 1);
        table.Add("includechildren", true);
        table.Add("namedcolorvalue", iTween.NamedValueColor._Color);
        table.Add("time", time);
        table.Add("easeType", easeType);
        table.Add("oncomplete", "Change_02");
        // Change_02 receives "end" but does not use it.
        table.Add("oncompleteparams", "end");
        table.Add("oncompletetarget", this.gameObject);
        iTween.FadeTo(gameObject, table);
    }
    public void Change_02(string mStr)
    {
        Hashtable table = new Hashtable();
        table.Add("alpha", 0);
        table.Add("includechildren", true);
        table.Add("namedcolorvalue", iTween.NamedValueColor._Color);
        table.Add("time", time);
        table.Add("delay", delayTime);
        table.Add("easeType", easeType);
        iTween.FadeTo(gameObject, table);
    }
}

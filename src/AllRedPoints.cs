/*
 * Lights this button's red point whenever any listed child red point is active, rechecking each
 * time the object is enabled; the editor menu fills the list from the parent's children.
 */
using UnityEngine;

public class AllRedPoints : MonoBehaviour
{
    void OnEnable ()
    {
        this.JudgeAllRedPointsState ();
    }

    [Header ("本按钮的红点")]
    public GameObject redPoint;

    [Header ("下一级所有红点的父亲")]
    public GameObject parent;
    
    [Header ("下一级所有红点")]
    public RedPointSign[] redPoints;

    [ContextMenu ("GetAllRedPoints")]
    void GetAllRedPoints ()
    {
        this.redPoints = this.parent.GetComponentsInChildren <RedPointSign>(true);
    }

    public void JudgeAllRedPointsState ()
    {
        foreach (RedPointSign redpoint in this.redPoints)
        {
            if(redpoint == null) continue;
            // Uses activeSelf, so a marker counts as lit even when an inactive ancestor hides it;
            // the first lit marker ends the search.
            if(redpoint.gameObject.activeSelf)
            {
                this.redPoint.SetActive (true);
                return;
            }
        }

        this.redPoint.SetActive (false);
        return;
    }
}

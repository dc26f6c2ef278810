/*
 * Lets static callers move one assigned Transform to the front or back of its siblings; the
 * Transform is published in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSibling : MonoBehaviour
{
    public Transform targetTran;
    public static Transform mTargetTran;
    // Start is called before the first frame update
    void Start()
    {
        mTargetTran = targetTran;
    }

    /// <summary>
    /// NoUI1 makes the target the last sibling, which draws on top among UI siblings; NoUI0 makes
    /// it the first. Both need Start to have run first.
    /// </summary>
    public static void NoUI1()
    {
        mTargetTran.SetAsLastSibling ();
    }
    public static void NoUI0()
    {
        mTargetTran.SetAsFirstSibling ();
    }

}

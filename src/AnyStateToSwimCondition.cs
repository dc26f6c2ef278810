/*
 * Reports a pending AnyStateToSwim request and consumes it by resetting CurrentTrans to None, so
 * it succeeds once per request.
 */
using UnityEngine;
using Player;
public class AnyStateToSwimCondition
{
    public AnyStateToSwimCondition()
    {

    }

    public bool check()
    {
        if (PlayerConst.CurrentTrans == PlayerConst.TransCondition.AnyStateToSwim)
        {
            PlayerConst.CurrentTrans = PlayerConst.TransCondition.None;
            return true;
        }
        return false;
    }
}

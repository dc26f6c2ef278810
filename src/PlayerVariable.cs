/*
 * On Awake, reads marker children of the ladder object. It stores four offsets in static fields,
 * each running from the Box005 child of Box004 to one of the kaishipati, jieshupati2, xiatizi and
 * huaxiatizi2 children. The offsets are expressed in Box005's local space, so any script can read
 * them without an instance.
 */
using UnityEngine;

public class PlayerVariable : MonoBehaviour
{
    public GameObject ladderUpModelPrefab;

    private Transform ladderUpTrans; 

    public static Vector3 climbUpStartToLadder;
    public static Vector3 climbUpEndToLadder;
    public static Vector3 climbDownStartToLadder;
    public static Vector3 climbDownEndToLadder;

    private void Awake()
    {
        // 爬梯
        ladderUpTrans = ladderUpModelPrefab.GetComponent<Transform>();
        Transform climbUpStartPoint = ladderUpTrans.Find("kaishipati");
        Transform climbUpEndPoint = ladderUpTrans.Find("jieshupati2");
        Transform climbDownStartPoint = ladderUpTrans.Find("xiatizi");
        Transform climbDownEndPoint = ladderUpTrans.Find("huaxiatizi2");
        Transform ladderMiddlePoint = ladderUpTrans.Find("Box004");
        // Transform.Find matches only direct children, so Box005 is looked up under Box004.
        Transform ladderRealMiddlePoint = ladderMiddlePoint.Find("Box005");

        climbUpStartToLadder = climbUpStartPoint.position - ladderRealMiddlePoint.position;
        // InverseTransformVector undoes Box005's rotation and scale but not its position. Example:
        // with Box005 turned 90° about y at unit scale, a world offset of (1,0,0) becomes local
        // (0,0,1).
        climbUpStartToLadder = ladderRealMiddlePoint.InverseTransformVector(climbUpStartToLadder);

        climbUpEndToLadder = climbUpEndPoint.position - ladderRealMiddlePoint.position;
        climbUpEndToLadder = ladderRealMiddlePoint.InverseTransformVector(climbUpEndToLadder);

        climbDownStartToLadder = climbDownStartPoint.position - ladderRealMiddlePoint.position;
        climbDownStartToLadder = ladderRealMiddlePoint.InverseTransformVector(climbDownStartToLadder);

        climbDownEndToLadder = climbDownEndPoint.position - ladderRealMiddlePoint.position;
        climbDownEndToLadder = ladderRealMiddlePoint.InverseTransformVector(climbDownEndToLadder);
    }

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying) { return; }
    }


}

using UnityEngine;

/// <summary>
/// ClimbEdgeMove
/// (平台上水平移动)
/// </summary>
public class ClimbEdgeMove : StateMachineBehaviour
{
    //进入状态时
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    //退出状态时
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
} // class ClimbEdgeMove

/*
 * Trigger zone for a pushable box. It reacts only to colliders on the Interactive layer that are
 * PlayerConst.rCurrentInteractive, and then changes that box's CaseBox movement flags and the
 * player animator's CanMove bool. On entry it grants the directions enabled on this component.
 * While the box stays inside, it sets CanMove from how the player faces the zone's forward and
 * where the input points. On exit it restores either the forward/back pair or the left/right pair.
 * Vector3.Angle returns 0 to 180 degrees, so 160 or more means roughly opposite and 20 or less
 * roughly the same way.
 */
using UnityEngine;

public class PushStopControl : MonoBehaviour
{
    public bool canForwardMove = false;

    public bool canBackMove = false;

    public bool canLeftMove = false;

    public bool canRightMove = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 进入相应区域的时候 设置可移动
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Entry only ever sets CaseBox flags to true; OnTriggerExit is where they are reset.
        if (other.gameObject.layer == LayerMask.NameToLayer("Interactive"))
        {
            if (other.gameObject == PlayerConst.rCurrentInteractive)
            {
                if (canBackMove)
                    other.gameObject.GetComponent<CaseBox>().CanBackMove = true;
                if (canForwardMove)
                    other.gameObject.GetComponent<CaseBox>().CanForwardMove = true;
                if (canLeftMove)
                    other.gameObject.GetComponent<CaseBox>().CanLeftMove = true;
                if (canRightMove)
                    other.gameObject.GetComponent<CaseBox>().CanRightMove = true;
                // 如果Player和Box对向，并且在输入方向上输入长度不为零则会前进 后退
                if (Vector3.Angle(this.transform.forward, Const.player.transform.forward) >= 160 && Vector3.Angle(-this.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 60 && Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
                {
                    // Example: zone forward (0,0,1) and player forward (0,0,-1) give 180°, and
                    // input (0,0,-1) is 0° from -forward, so CanMove is turned off if layer 0 is
                    // in the PushBox state.
                    if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("PushBox"))
                    {
                        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetBool("CanMove"))
                        {
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool("CanMove", false);
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// 一直在碰撞盒内 Player放下物体
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Interactive"))
        {
            // This check ignores input: in any frame where the player faces opposite while in a
            // Push-tagged state, CanMove is cleared.
            if (other.gameObject == PlayerConst.rCurrentInteractive && Vector3.Angle(this.transform.forward, Const.player.transform.forward) >= 160)
            {
                AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.IsTag("Push"))//Playerと対面
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetBool("CanMove", false);
                }
            }
        }

        // 如果Player和Box同向，并且在输入方向上不和箱子对向 则会播放 拉/推 动画
        if (other.gameObject.layer == LayerMask.NameToLayer("Interactive"))
        {
            // At most one of the two blocks can match, since one needs 160° or more and the other
            // 20° or less; when neither does, this component leaves CanMove unchanged.
            if (other.gameObject == PlayerConst.rCurrentInteractive && Vector3.Angle(this.transform.forward, Const.player.transform.forward) <= 20 && Vector3.Angle(this.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 60 && Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
            {
                if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Push"))//Playerと同じ正面にいて
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetBool("CanMove", true);
                }
            }
        }
    }

    /// <summary>
    /// 离开碰撞盒后 解除锁定
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Interactive"))
        {
            // Only exits made while the player faces the zone's forward reset the flags; an exit
            // facing any other way leaves them as entry set them.
            if (other.gameObject == PlayerConst.rCurrentInteractive && Vector3.Angle(this.transform.forward, Const.player.transform.forward) <= 20)
            {
                // The forward/back pair takes priority, so a zone with flags in both pairs
                // restores forward/back. Example: canForwardMove alone leaves the box free to move
                // forward and back but not sideways.
                if (canBackMove || canForwardMove)
                {
                    other.gameObject.GetComponent<CaseBox>().CanBackMove = true;
                    other.gameObject.GetComponent<CaseBox>().CanForwardMove = true;
                    other.gameObject.GetComponent<CaseBox>().CanLeftMove = false;
                    other.gameObject.GetComponent<CaseBox>().CanRightMove = false;
                }
                else if (canLeftMove || canRightMove)
                {
                    other.gameObject.GetComponent<CaseBox>().CanBackMove = false;
                    other.gameObject.GetComponent<CaseBox>().CanForwardMove = false;
                    other.gameObject.GetComponent<CaseBox>().CanLeftMove = true;
                    other.gameObject.GetComponent<CaseBox>().CanRightMove = true;
                }
            }
        }
    }
}

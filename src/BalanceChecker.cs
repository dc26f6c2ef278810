/*
 * Detects when the player's trigger capsule touches a balance-beam object and, if the approach
 * fits, switches the player animator into the balance state. There are two entries: stepping onto
 * an end, which uses the nearer end point and disables ground IK, friction and collision, and
 * dropping onto the beam, which enters the balance pose directly with friction on. Both set
 * PlayerConst.rInteracting, which this handler checks first, so no second entry happens while it
 * is set.
 */
using UnityEngine;

public class BalanceChecker : MonoBehaviour
{
    private int mHashPlayerState;
    private float mAngleLimit = 60.0f;

    //检测平衡木进出
    void Start()
    {
        // Reshapes this object's CapsuleCollider into a trigger 1.7 high with radius 0.4, centred
        // 0.7 up; a CapsuleCollider must already be attached.
        CapsuleCollider collider = GetComponent<CapsuleCollider>();
        collider.isTrigger = true;
        collider.center = new Vector3(0, 0.7f, 0);
        collider.height = 1.7f;
        collider.radius = 0.4f;
        mHashPlayerState = Animator.StringToHash("PlayerState");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Balance") && !PlayerConst.rInteracting)
        {
            // Both children must exist on the beam; each approach is judged against these points'
            // forward axes.
            Transform t1 = other.transform.Find("UpBalancePoint");
            Transform t2 = other.transform.Find("UpBalancePoint2");

            // Only animator PlayerState 1 or 2 takes the step-on path; a Jumping_Down-tagged
            // animation or PlayerState 4 takes the landing path below.
            if (Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 1 || Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger("PlayerState") == 2)
            {
                float distance1 = Vector3.Distance(Const.player.transform.position, t1.position);
                float distance2 = Vector3.Distance(Const.player.transform.position, t2.position);


                // Worked case: the player is 1.2 from t1 and 3.0 from t2, facing 30° off
                // t1.forward, so t1 is used; input must also be within 60° of t1.forward or
                // absent. With equal distances neither branch runs.
                if (distance1 < distance2 && Vector3.Angle(t1.forward, Const.player.transform.forward) <= mAngleLimit)
                {
                    if (Vector3.Angle(t1.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= mAngleLimit || Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero)
                    {
                        // Collider.Raycast tests only the beam's own collider: a ray of length 2
                        // from 1 above the end point straight down, with the surface hit stored in
                        // PlayerConst.Hit.
                        other.Raycast(new Ray(t1.position + Vector3.up, Vector3.down), out PlayerConst.Hit, 2f);
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(mHashPlayerState, 3);
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger("BalanceState", (int)PlayerState.B_IntoDown);
                        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                        Const.playerGlobalVariableAgent.setFrictionEnable(false);
                        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);       //关掉角色碰撞
                        PlayerConst.rInteracting = true;
                    }
                }
                if (distance1 > distance2 && Vector3.Angle(t2.forward, Const.player.transform.forward) <= mAngleLimit)
                {
                    if (Vector3.Angle(t2.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= mAngleLimit || Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero)
                    {
                        other.Raycast(new Ray(t2.position + Vector3.up, Vector3.down), out PlayerConst.Hit, 2f);
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(mHashPlayerState, 3);
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger("BalanceState", (int)PlayerState.B_IntoDown);
                        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                        Const.playerGlobalVariableAgent.setFrictionEnable(false);
                        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);       //关掉角色碰撞
                        PlayerConst.rInteracting = true;
                    }


                }
            }
            else if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Jumping_Down") || Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(mHashPlayerState) == 4)
            {
                // Each point's local z tells whether the player is in front of it along its
                // forward axis; multiplying by the beam's lossyScale restores world-sized offsets,
                // and only the sign of z is read below.
                Vector3 Vec1 = t1.transform.InverseTransformPoint(Const.player.transform.position);
                Vec1 = new Vector3(Vec1.x * other.transform.lossyScale.x, Vec1.y * other.transform.lossyScale.y, Vec1.z * other.transform.lossyScale.z);
                Vector3 Vec2 = t2.transform.InverseTransformPoint(Const.player.transform.position);
                Vec2 = new Vector3(Vec2.x * other.transform.lossyScale.x, Vec2.y * other.transform.lossyScale.y, Vec2.z * other.transform.lossyScale.z);
                if (Vector3.Angle(t1.forward, Const.player.transform.forward) <= mAngleLimit || Vector3.Angle(t2.forward, Const.player.transform.forward) <= mAngleLimit)
                {
                    // The player must be in front of both end points along their forward axes.
                    if (Vec1.z > 0 && Vec2.z > 0)
                    {
                        // The player must also be level with or above at least one end point.
                        if (Const.player.transform.position.y - t1.position.y >= 0.0f || Const.player.transform.position.y - t2.position.y >= 0.0f)
                        {
                            // Here the ray starts above the player rather than an end point,
                            // because the player joins the beam where they land.
                            other.Raycast(new Ray(Const.player.transform.position + Vector3.up, Vector3.down), out PlayerConst.Hit, 2f);
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(mHashPlayerState, 3);
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger("BalanceState", (int)PlayerState.B_Balance);
                            // Unlike the step-on path, friction is turned on, and ground IK and
                            // collision are left unchanged.
                            Const.playerGlobalVariableAgent.setFrictionEnable(true);
                            PlayerConst.rInteracting = true;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Runs raycast probes from a DetectorSet to answer yes/no questions about the player's
 * surroundings: vaulting at several heights, jump grabs, pushing, edge hanging, grounding, slopes,
 * balance beams, climbing and bumping. Each check that succeeds writes the relevant RaycastHit and
 * target height, position or rotation into static PlayerConst fields, and some also set animator
 * parameters. Other code reads those shared values, so they are only meaningful right after a
 * check has returned true. Awake must run before any check, because every list is filled there.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerStateDetect : MonoBehaviour
{
    [Header("射线检测集合")]
    public DetectorSet detSet;
    [SerializeField] [Header("翻越角度限制")] private float ThrowAngle;
    [SerializeField] [Header("障碍物检测Layer")] private LayerMask BumpLayer;
    /// <summary>
    /// Each list is one named group from detSet. The methods address detectors by fixed index, so
    /// the order of each group in detSet decides which ray is which.
    /// </summary>
    private List<DetectorPhysics> EdgeDownDets;
    private List<DetectorPhysics> IsGroundedDets;
    private List<DetectorPhysics> PushDets;
    private List<DetectorPhysics> ThrowDets;
    private List<DetectorPhysics> BarrierDets;
    private List<DetectorPhysics> ClimbDets;
    private readonly string TAG_DISABLECLIMB = "DisableClimb";
    private readonly string LAYER_BALANCE = "Balance";
    private readonly string LAYER_SLOPE = "Slope";
    private readonly string LAYER_YELLOWBLOCK = "YellowBlock";
    private readonly int HASH_THROWSTATE = Animator.StringToHash("ThrowState");
    private readonly int HASH_TURNINPLACE = Animator.StringToHash("TurnInPlace");

    /// <summary>
    /// Hashed with DetectorSet's own hash and resolved through detSet on every BalanceDetect call,
    /// rather than cached in a list.
    /// </summary>
    private readonly int BalanceTag = DetectorSet.StringToHash("BalanceDetect");
    void Awake()
    {

        EdgeDownDets = detSet.getDetectorsByGroupName("FallDown", false);

        IsGroundedDets = detSet.getDetectorsByGroupName("IsGrounded", false);

        PushDets = detSet.getDetectorsByGroupName("Push", false);

        ThrowDets = detSet.getDetectorsByGroupName("Throw", false);

        BarrierDets = detSet.getDetectorsByGroupName("Barrier", false);

        ClimbDets = detSet.getDetectorsByGroupName("Climb", false);
    }

    /// <summary>
    /// 翻越0.23 - 0.63
    /// </summary>
    public bool ThrowDetect0()
    {
        // Vault checks 0 to 4 share one pattern. Ray N must hit a non-trigger collider, and
        // neither that object nor its parent may be tagged DisableClimb.
        if (ThrowDets[0].detect(true) && !ThrowDets[0].hitInfo.collider.isTrigger && !ThrowDets[0].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[0].hitInfo.transform.parent != null && ThrowDets[0].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {

            // The next ray up must miss or hit only a trigger, so the obstacle stops between these
            // two heights.
            if (!ThrowDets[1].detect(false) || (ThrowDets[1].detect(true) && ThrowDets[1].hitInfo.collider.isTrigger))
            {
                // Moves ThrowDets[6] to the upper ray's height and 0.15 past the obstacle face to
                // probe its top. ThrowDets[8] is placed 1 unit higher for a headroom check.
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[1].transform.localPosition.y, ThrowDets[0].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[1].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    // The top surface may tilt at most ThrowAngle from vertical-up, and rays 7 and
                    // 8 must both find nothing.
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false))
                    {
                        float y;
                        // Surface height relative to the player's local origin. Example: probe at
                        // local y 0.7 hitting at distance 0.25 gives y = 0.45, which passes the
                        // 0.3 threshold.
                        y = ThrowDets[6].transform.localPosition.y - ThrowDets[6].hitInfo.distance;
                        if (y >= 0.3f)
                        {
                            // Shared results are written only on success, so a false return leaves
                            // the previous PlayerConst values untouched.
                            PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, 0);
                            PlayerConst.Hit = ThrowDets[0].hitInfo;
                            // Maps 0.23 to 0 and 0.63 to 1 for the animator. Continuing the
                            // example, (0.45 - 0.23) / 0.4 = 0.55.
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_TURNINPLACE, (y - 0.23f) / 0.40000004f);
                            return true;

                        }
                    }
                }

            }
        }
        return false;
    }

    /// <summary>
    /// 翻越0.62 - 0.81
    /// </summary>
    public bool ThrowDetect1()
    {
        // Same pattern one step higher: ray 1 must hit, and ray 2 serves as the clearance ray and
        // probe height.
        if (ThrowDets[1].detect(true) && !ThrowDets[1].hitInfo.collider.isTrigger && !ThrowDets[1].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[1].hitInfo.transform.parent != null && ThrowDets[1].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {
            if (!ThrowDets[2].detect(false) || (ThrowDets[2].detect(true) && ThrowDets[2].hitInfo.collider.isTrigger))
            {
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[2].transform.localPosition.y, ThrowDets[1].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[2].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false))
                    {
                        float y;
                        y = ThrowDets[6].transform.localPosition.y - ThrowDets[6].hitInfo.distance;
                        if (y >= 0.6f)
                        {
                            PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, 1);
                            PlayerConst.Hit = ThrowDets[1].hitInfo;
                            // Maps 0.62 to 0 and 0.82 to 1. Example: y = 0.72 gives 0.5.
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_TURNINPLACE, (y - 0.62f) / 0.19999999f);
                            return true;

                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 翻越0.8 - 1.0
    /// </summary>
    public bool ThrowDetect2()
    {
        // Uses rays 2 and 3 with threshold 0.8 and ThrowState 2. It sets no TurnInPlace value, so
        // the animator keeps whatever that parameter last held.
        if (ThrowDets[2].detect(true) && !ThrowDets[2].hitInfo.collider.isTrigger && !ThrowDets[2].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[2].hitInfo.transform.parent != null && ThrowDets[2].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {
            if (!ThrowDets[3].detect(false) || (ThrowDets[3].detect(true) && ThrowDets[3].hitInfo.collider.isTrigger))
            {
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[3].transform.localPosition.y, ThrowDets[2].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[3].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false))
                    {
                        float y;
                        y = ThrowDets[6].transform.localPosition.y - ThrowDets[6].hitInfo.distance;
                        if (y >= 0.8f)
                        {
                            PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, 2);
                            PlayerConst.Hit = ThrowDets[2].hitInfo;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool ThrowDetect3()
    {
        // Uses rays 3 and 4 with threshold 1.3 and ThrowState 3. Like ThrowDetect2, it leaves
        // TurnInPlace unchanged.
        if (ThrowDets[3].detect(true) && !ThrowDets[3].hitInfo.collider.isTrigger && !ThrowDets[3].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[3].hitInfo.transform.parent != null && ThrowDets[3].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {
            if (!ThrowDets[4].detect(false) || (ThrowDets[4].detect(true) && ThrowDets[4].hitInfo.collider.isTrigger))
            {
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[4].transform.localPosition.y, ThrowDets[3].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[4].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false))
                    {
                        float y;
                        y = ThrowDets[6].transform.localPosition.y - ThrowDets[6].hitInfo.distance;
                        if (y >= 1.3f)
                        {
                            PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, 3);
                            PlayerConst.Hit = ThrowDets[3].hitInfo;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool ThrowDetect4()
    {
        // Uses rays 4 and 5 with threshold 1.8 and ThrowState 4, the highest step in this
        // sequence.
        if (ThrowDets[4].detect(true) && !ThrowDets[4].hitInfo.collider.isTrigger && !ThrowDets[4].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[4].hitInfo.transform.parent != null && ThrowDets[4].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {
            if (!ThrowDets[5].detect(false) || (ThrowDets[5].detect(true) && ThrowDets[5].hitInfo.collider.isTrigger))
            {
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[5].transform.localPosition.y, ThrowDets[4].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[5].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false))
                    {
                        float y;
                        y = ThrowDets[6].transform.localPosition.y - ThrowDets[6].hitInfo.distance;
                        if (y >= 1.8f)
                        {
                            PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, 4);
                            PlayerConst.Hit = ThrowDets[4].hitInfo;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 跳跃
    /// </summary>
    public bool ThrowDetect5()
    {
        // Jump-grab variant. Ray 2 must hit a solid, climbable obstacle, and ray 11 replaces the
        // next ray up as both the clearance check and the probe height.
        if (ThrowDets[2].detect(true) && !ThrowDets[2].hitInfo.collider.isTrigger && !ThrowDets[2].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
            && !(ThrowDets[2].hitInfo.transform.parent != null && ThrowDets[2].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
        {
            if (!ThrowDets[11].detect(false) || (ThrowDets[11].detect(true) && ThrowDets[11].hitInfo.collider.isTrigger))
            {
                ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[11].transform.localPosition.y, ThrowDets[2].hitInfo.distance + 0.15f);
                ThrowDets[8].transform.localPosition = new Vector3(0, ThrowDets[11].transform.localPosition.y + 1f, 0);
                if (ThrowDets[6].detect(true))
                {
                    // Adds ray 9 to the rays that must be clear above the top surface.
                    if (Vector3.Angle(ThrowDets[6].hitInfo.normal, Vector3.up) <= ThrowAngle && !ThrowDets[7].detect(false) && !ThrowDets[8].detect(false) && !ThrowDets[9].detect(false))
                    {

                        // Places ThrowDets[10] 0.01 below the found top surface, so it strikes the
                        // obstacle face just under its lip.
                        ThrowDets[10].transform.localPosition = new Vector3(0, ThrowDets[11].transform.localPosition.y - ThrowDets[6].hitInfo.distance - 0.01f, 0);
                        // The face hit gets the same trigger and DisableClimb filtering as the
                        // first ray.
                        if (ThrowDets[10].detect(true) && !ThrowDets[10].hitInfo.collider.isTrigger
                            && !ThrowDets[10].hitInfo.collider.tag.Equals(TAG_DISABLECLIMB)
                               && !(ThrowDets[10].hitInfo.transform.parent != null && ThrowDets[10].hitInfo.transform.parent.tag.Equals(TAG_DISABLECLIMB)))
                        {
                            // Re-probes the top 0.01 past the face just found, so the stored
                            // height comes from right at the edge.
                            ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[11].transform.localPosition.y, ThrowDets[10].hitInfo.distance + 0.01f);
                            if (ThrowDets[6].detect(true))
                            {
                                PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                                // ThrowState -1 marks the jump grab rather than one of the vault
                                // heights 0 to 4.
                                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_THROWSTATE, -1);
                                PlayerConst.Hit = ThrowDets[10].hitInfo;


                                Vector3 dir;
                                // Flattened, reversed face normal: the direction the player faces
                                // into the wall. Example: normal (0, 0, -1) gives dir (0, 0, 1).
                                dir = -new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);
                                PlayerConst.rTargetRotation = Quaternion.LookRotation(dir, Vector3.up);
                                // Hangs the player below and in front of the edge. Example: face
                                // point (2, y, 5), top 1.5, dir (0, 0, 1) gives the target (2,
                                // 0.325, 4.6).
                                PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, PlayerConst.rTargetDisV, PlayerConst.Hit.point.z) - Vector3.up * 1.175f - dir * 0.4f;
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public bool ThrowDetect6()
    {

        // No gating rays here. The probe distance comes from whatever hitInfo ThrowDets[2] last
        // holds, so this check depends on an earlier detect on that ray, such as the one in
        // ThrowDetect2 or ThrowDetect5.
        ThrowDets[6].transform.localPosition = new Vector3(0, ThrowDets[4].transform.localPosition.y + 0.5f, ThrowDets[2].hitInfo.distance + 0.15f);
        if (ThrowDets[6].detect(true))
        {
            // ThrowDets[10] is placed 0.2 below the found top, deeper than the 0.01 used in
            // ThrowDetect5.
            ThrowDets[10].transform.localPosition = new Vector3(0, ThrowDets[4].transform.localPosition.y + 0.5f - ThrowDets[6].hitInfo.distance - 0.2f, 0);
            if (ThrowDets[10].detect(true))
            {
                // Fills the same targets as ThrowDetect5 but leaves ThrowState untouched.
                PlayerConst.rTargetDisV = ThrowDets[6].hitInfo.point.y;
                PlayerConst.Hit = ThrowDets[10].hitInfo;

                Vector3 dir;
                dir = -new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);
                PlayerConst.rTargetRotation = Quaternion.LookRotation(dir, Vector3.up);
                PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, PlayerConst.rTargetDisV, PlayerConst.Hit.point.z) - Vector3.up * 1.175f - dir * 0.4f;
                return true;
            }



        }
        return false;
    }

    /// <summary>
    /// 推
    /// </summary>
    public bool PushDetect()
    {
        // Both push rays must hit.
        if (PushDets[0].detect(true) && PushDets[1].detect(true))
        {
            // The two rays must hit the same object with matching normals; Unity's Vector3 ==
            // tolerates tiny float differences. This rejects corners and edges between two
            // objects.
            if (PushDets[0].hitInfo.normal == PushDets[1].hitInfo.normal && PushDets[0].hitInfo.transform.gameObject == PushDets[1].hitInfo.transform.gameObject)
            {
                PlayerConst.Hit = PushDets[0].hitInfo;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 下垂
    /// </summary>
    public bool EdgeDownDetect()
    {
        // Edge hang needs a ClimbableEdge component on the collider that was hit.
        if (EdgeDownDets[0].detect(true))
        {
            if (EdgeDownDets[0].hitInfo.collider.GetComponent<ClimbableEdge>() != null)
            {
                ClimbableEdge climbe;
                climbe = EdgeDownDets[0].hitInfo.collider.GetComponent<ClimbableEdge>();

                Vector3 playerF = climbe.transform.forward;
                // Only edges whose IsStatic flag is false are accepted.
                if (!climbe.IsStatic)
                {
                    // Registers the edge with the climb state before the target pose is computed.
                    Const.playerGlobalVariableAgent.ClimbEdgeState.SetClimbEdge(climbe);
                    // Catch point nearest the player, pushed 0.526 along the edge's forward and
                    // raised 1.15. The rotation then faces against that forward.
                    PlayerConst.rTargetPosition = climbe.getCatchPoint(Const.player.transform.position) + playerF * 0.526f + Vector3.up * 1.15f;
                    PlayerConst.rTargetRotation = Quaternion.LookRotation(-playerF, Vector3.up);
                    PlayerConst.Hit = EdgeDownDets[0].hitInfo;
                    return true;
                }
            }
        }
        return false;
    }

    public bool SavePlayerPointDetect()
    {
        // A save point needs ground under ray 0 that is not on the YellowBlock layer.
        if (IsGroundedDets[0].detect(true))
        {
            if (IsGroundedDets[0].hitInfo.collider.gameObject.layer != LayerMask.NameToLayer(LAYER_YELLOWBLOCK))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsGroundedDetect()
    {

        // Grounded if either of the first two ground rays hits; ray 1 is only cast when ray 0
        // misses.
        bool bl = IsGroundedDets[0].detect(true);
        if (bl) return bl;

        bl = IsGroundedDets[1].detect(true);
        if (bl) return bl;

        return false;
    }

    /// <summary>
    /// 不能跳跃
    /// </summary>
    public bool NoJumpDetect()
    {
        bool bl = IsGroundedDets[5].detect(true);
        // Jumping is blocked on steep ground. Example: a surface tilted 70° returns true, while
        // 45° or exactly 90° returns false.
        if (bl && Vector3.Angle(IsGroundedDets[5].hitInfo.normal, Vector3.up) >= 60 && Vector3.Angle(IsGroundedDets[5].hitInfo.normal, Vector3.up) < 90)
        {
            return bl;
        }
        return false;

    }

    public bool FallDownDetect()
    {
        if (IsGroundedDets[4].detect(true))
        {
            // A hit stores the distance ray's result and clears the dead flag.
            PlayerConst.HitDistance = IsGroundedDets[4].hitInfo;

            PlayerConst.rPlayerHasDead = false;

            return true;
        }
        else if (!IsGroundedDets[4].detect(false))
        {
            // Only a full miss marks the player dead. If detect(true) fails but detect(false)
            // succeeds, the method returns false and leaves the flag unchanged.
            PlayerConst.rPlayerHasDead = true;
            return false;
        }
        else return false;
    }

    public bool SlopeDetect()
    {
        // Both slope rays must hit Slope-layer objects.
        if (IsGroundedDets[2].detect(true) && IsGroundedDets[3].detect(true))
        {
            if (IsGroundedDets[2].hitInfo.transform.gameObject.layer == LayerMask.NameToLayer(LAYER_SLOPE) && IsGroundedDets[3].hitInfo.transform.gameObject.layer == LayerMask.NameToLayer(LAYER_SLOPE))
            {
                // Normals must be nearly parallel: a dot product of 0.9 or more means at most
                // about 25.8° apart.
                if (Vector3.Dot(IsGroundedDets[2].hitInfo.normal, IsGroundedDets[3].hitInfo.normal) >= 0.9f)
                {
                    PlayerConst.Hit = IsGroundedDets[2].hitInfo;
                    return true;
                }
            }
        }
        return false;
    }

    public bool ExitSlopeDetect()
    {
        // The player leaves the slope when ray 2 finds nothing or hits a non-Slope layer.
        if (!IsGroundedDets[2].detect(false))
        {
            return true;
        }
        if (IsGroundedDets[2].detect(true))
        {
            if (IsGroundedDets[2].hitInfo.transform.gameObject.layer != LayerMask.NameToLayer(LAYER_SLOPE))
            {
                return true;
            }
        }
        return false;
    }


    public bool BalanceDetect()
    {
        // The detector is looked up by hash from detSet three times per successful call.
        if (detSet.getDetector(BalanceTag).detect(true))
        {
            // Only Balance-layer colliders count.
            if (detSet.getDetector(BalanceTag).hitInfo.collider.gameObject.layer == LayerMask.NameToLayer(LAYER_BALANCE))
            {
                PlayerConst.Hit = detSet.getDetector(BalanceTag).hitInfo;
                return true;
            }
        }
        return false;
    }

    public bool ClimbDetect()
    {
        // Any hit by the first climb ray counts, with no layer or tag filtering.
        if (ClimbDets[0].detect(true))
        {
            PlayerConst.Hit = ClimbDets[0].hitInfo;
            return true;
        }
        return false;
    }

    public bool BumpDetectForward()
    {
        // The forward and crouch bump checks each use one barrier ray by index and store the hit.
        if (BarrierDets[0].detect(true))
        {
            PlayerConst.Hit = BarrierDets[0].hitInfo;
            return true;
        }
        return false;
    }
    public bool BumpDetectCrouch()
    {
        if (BarrierDets[1].detect(true))
        {
            PlayerConst.Hit = BarrierDets[1].hitInfo;
            return true;
        }
        return false;
    }
    public bool BumpDetectRound()    //障碍物检测
    {

        RaycastHit hit;
        // Sweeps a 0.1-radius capsule spanning 0.3 to 1.3 above the player's position, up to 0.35
        // along the input direction, against BumpLayer while ignoring triggers.
        if (Physics.CapsuleCast(Const.player.transform.position + Vector3.up * 0.3f, Const.player.transform.position + Vector3.up * 1.3f, 0.1f, Const.playerGlobalVariableAgent.GetInputDirection(), out hit, 0.35f, BumpLayer, QueryTriggerInteraction.Ignore))
        {
            PlayerConst.Hit = hit;
            return true;
        }

        return false;
    }
}

/*
 * Drives a dolphin character through a DolphinFSM, forwarding outside requests (slide, wake up,
 * pick up) only when the current state has the matching type and ignoring them otherwise. Start
 * caches the Animator and Rigidbody, builds the neck IK, and only then starts the FSM. Each frame,
 * Update ticks the FSM and then the neck IK, while FixedUpdate ticks the FSM's physics step.
 * LinearVelocity and AngularVeclocity can be set by any caller; IsMoving and the red gizmo ray
 * read them, and ResetVelocity zeroes both.
 */
using System;
using LiteStackedFSM;
using UnityEngine;

[RequireComponent(typeof(DolphinLandState)), RequireComponent(typeof(DolphinWaterState))]
public class Dolphin : MonoBehaviour
{
    /// <summary>
    /// State the FSM switches to once it has been initialised in Start.
    /// </summary>
    public DolphinStateType startStateType;

    public Transform cameraTransfrom;
    [Space(5)]
    public Transform player;
    public float neckStareRadius;

    /// <summary>
    /// Cache behind Instance, filled on first access.
    /// </summary>
    private static Dolphin instance;

    private DolphinFSM fsm;

    [Header("[DolphinBehavior]")]
    public float slowRadius = .7f;
    public float stopRadius = .2f;
    public float timeToTarget = .1f;
    public float offsetToRider = 2.34f;
    public float zeroLinearSpeedThreshold = 0.02f;
    [Space(5), Header("[NeckIK]")]
    public float positionMoveSmooth = 1f;
    public float headWeightSmooth = 1f;
    public float bodyWeightSmooth = 1f;
    public float ikWeightSmooth = 1f;

    public Vector3 LinearVelocity{ get; set; }
    public float AngularVeclocity{ get; set; }

    public DolphinNeckIK NeckIK{ get; private set; }
    public Animator Animator{ get; private set; }
    public Rigidbody Rigidbody{ get; private set; }
    public IMountable MountableState{ get; private set; }

    /// <summary>
    /// The scene is searched with FindObjectOfType only while the cache is null, so when no Dolphin
    /// exists this returns null and searches again on every access.
    /// </summary>
    public static Dolphin Instance
    {
        get {
            if (instance == null)
                instance = FindObjectOfType<Dolphin>();
            return instance;
        }
    }

    void Start ()
    {
        Animator = GetComponent<Animator>();
        Rigidbody = GetComponent<Rigidbody>();

        // neckStareRadius and the four smoothing values are read only here, at Start.
        NeckIK = new DolphinNeckIK(transform, neckStareRadius);
        NeckIK.SetSmooth(positionMoveSmooth, headWeightSmooth, bodyWeightSmooth, ikWeightSmooth);

        MountableState = GetComponent<IMountable>();

        // Runs last so the FSM is handed a Dolphin whose Animator, Rigidbody, NeckIK and
        // MountableState are already assigned.
        InitializeFSM();
    }

    void InitializeFSM()
    {
        // The FSM component is fetched rather than required by attribute; it is bound to this role
        // and started before the first SwitchState.
        fsm = GetComponent<DolphinFSM>();
        fsm.InitWithRole(this);
        fsm.OnStart();
        fsm.SwitchState(startStateType);
    }

    public bool IsInWater()
    {
        return fsm.GetCurStateTypeEnum() == DolphinStateType.Water;
    }

    [ObsoleteAttribute("use Slide(isFlushed) instead")]
    public void StartToSlide()
    {
    }

    /// <summary>
    /// Has an effect only in the Sliding state; in any other state, or with no current state, the
    /// call is dropped.
    /// </summary>
    public void Slide(bool isFlushed)
    {
        RoleState<Dolphin, DolphinStateType> cur = fsm.GetCurrentState();
        if (cur != null && cur.GetTypeEnum() == DolphinStateType.Sliding)
        {
            ((DolphinSlidingState)cur).Slide(isFlushed);
        }
    }

    /// <summary>
    /// False unless the current state is Land and that state's own CanWakeUp accepts the position.
    /// </summary>
    public bool CanWakeUp(Vector3 position)
    {
        RoleState<Dolphin, DolphinStateType> cur = fsm.GetCurrentState();
        return cur != null && cur.GetTypeEnum() == DolphinStateType.Land && ((DolphinLandState)cur).CanWakeUp(position);

    }

    public void WakeUp()
    {
        RoleState<Dolphin, DolphinStateType> cur = fsm.GetCurrentState();
        if (cur != null && cur.GetTypeEnum() == DolphinStateType.Land)
        {
            ((DolphinLandState)cur).WakeUp();
        }
    }

    /// <summary>
    /// Only the Water state responds, by following the given point; in every other state the call
    /// does nothing.
    /// </summary>
    public void PickUp(Transform point)
    {
        RoleState<Dolphin, DolphinStateType> cur = fsm.GetCurrentState();
        if (cur != null && cur.GetTypeEnum() == DolphinStateType.Water)
        {
            ((DolphinWaterState)cur).FollowAStarWalker(point);
        }
    }

    void Update()
    {
        // The FSM runs before the neck IK within each frame.
        fsm.OnUpdate();
        NeckIK.UpdateIK();
    }

    void FixedUpdate()
    {
        fsm.OnFixUpdate();
    }

    public bool IsMoving()
    {
        // Counts as moving if either threshold is met; e.g. speed 0.01 with angular 0.3 gives
        // false, while angular -0.6 gives true because its absolute value is 0.6.
        return LinearVelocity.magnitude >= zeroLinearSpeedThreshold || Mathf.Abs(AngularVeclocity) >= .5f;
    }
    public void ResetVelocity()
    {
        LinearVelocity = Vector3.zero;
        AngularVeclocity = 0;
    }
    void OnDrawGizmos()
    {
        // Skipped outside play mode, since NeckIK is only created in Start.
        if (!Application.isPlaying)
            return;
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, LinearVelocity);
        NeckIK.drawGizmos();
    }

    void OnGUI()
    {
        // Debug buttons that appear only while sliding and call Slide with a failed or a
        // successful flush.
        if (fsm.GetCurStateTypeEnum() == DolphinStateType.Sliding)
        {
            GUILayout.BeginVertical();
            if (GUILayout.Button("Dolphin Slide Flush Failed"))
            {
                Slide(false);
            }
            if (GUILayout.Button("Dolphin Slide Flush Success"))
            {
                Slide(true);
            }
            GUILayout.EndVertical();
        }
    }
}

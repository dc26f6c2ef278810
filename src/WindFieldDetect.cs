/*
 * Applies wind to the player while its trigger overlaps a Wind-tagged object and no Elude-tagged
 * one. The trigger callbacks only record the current wind object and the two flags. When
 * WindDetectSwitch is on, FixedUpdate publishes InWind to the player agent and reads WindForce
 * from the wind FSM. It then either moves the player directly or hands the force to the agent as
 * WindSpeed, scaled by a coefficient chosen from the PlayerState integer. Leaving a wind area or
 * entering an Elude area sets the IdleLeg float to -1.
 */
using UnityEngine;

public class WindFieldDetect : MonoBehaviour
{
    [SerializeField]
    private float NormalWindCoefficient = 0.75f;
    [SerializeField]
    private float JumpWindCoefficient = 3f;
    [SerializeField]
    private float CrouchWindCoefficient = 0.08f;

    #region strings

    private readonly string TAG_WIND = "Wind";
    private readonly string TAG_ELUDE = "Elude";
    private readonly string NAME_WIND = "风场";
    private readonly string NAME_IDLE = "Idle";
    private readonly string VECTOR3_WIND_FORCE = "WindForce";

    #endregion

    #region Ints

    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");

    #endregion

    #region Vars

    /// <summary>
    /// While this is false, InWind and WindSpeed keep whatever values they were last given.
    /// </summary>
    public bool WindDetectSwitch = false;
    /// <summary>
    /// Only the most recently entered wind object is kept; leaving any wind trigger clears it and
    /// mInWind.
    /// </summary>
    private GameObject mWindObject;
    private float WindCoefficient;
    private bool mInWind;
    private bool mInElude;

    #endregion

    #region Events

    void Start()
    {
        WindCoefficient = NormalWindCoefficient;
    }

    void FixedUpdate()
    {
        if (!WindDetectSwitch)
            return;
        if (mInWind && !mInElude)
        {
            Const.playerGlobalVariableAgent.InWind = true;
        }
        else
        {
            Const.playerGlobalVariableAgent.InWind = false;
        }
        if (!mInElude)
        {
            if (mInWind)
            {
                float windForceMagnitude = mWindObject.FindFSM(NAME_WIND).FsmVariables.GetFsmVector3(VECTOR3_WIND_FORCE).Value.magnitude;
                // Forces of magnitude 1 or less are skipped, and WindSpeed is not reset for them.
                if (windForceMagnitude > 1)
                {
                    if (!Const.playerGlobalVariableAgent.PlayerAnimator.IsInTransition(0))
                    {
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, 5f);
                    }
                    int playerStateHash = Const.playerGlobalVariableAgent.PlayerAnimator.GetInteger(HASH_PLAYERSTATE);
                    // The coefficient changes only in states 1, 2 and 6; in any other state the
                    // last value is kept, starting from NormalWindCoefficient.
                    if (playerStateHash == 1)
                    {
                        WindCoefficient = NormalWindCoefficient;
                    }
                    else if (playerStateHash == 2)
                    {
                        WindCoefficient = CrouchWindCoefficient;
                    }
                    else if (playerStateHash == 6)
                    {
                        WindCoefficient = JumpWindCoefficient;
                    }
                    // State 11 receives no wind at all.
                    if (playerStateHash != 11)
                    {
                        Vector3 WindForce = mWindObject.FindFSM(NAME_WIND).FsmVariables.GetFsmVector3(VECTOR3_WIND_FORCE).Value;
                        if (playerStateHash != 6)
                        {
                            // Translate defaults to local space; e.g. force (4,0,0) at coefficient
                            // 0.75 and a step of 0.02 moves the player 0.06 units.
                            WindForce = WindForce * WindCoefficient * Time.deltaTime;
                            Const.player.transform.Translate(WindForce);
                        }
                        else
                        {
                            // In state 6 the force is stored as WindSpeed without deltaTime, and
                            // the player is not moved here.
                            Const.playerGlobalVariableAgent.WindSpeed = WindForce * WindCoefficient;
                        }
                        // Only in the Idle state does the player turn toward the wind object's
                        // forward, at up to 1000 degrees per second.
                        if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_IDLE))
                        {
                            Vector3 TargetForwardDirection = mWindObject.transform.forward;
                            Quaternion TargetRotation = Quaternion.LookRotation(TargetForwardDirection);
                            Quaternion ChangeRotation = Quaternion.RotateTowards(Const.player.transform.rotation, TargetRotation, Time.deltaTime * 1000f);
                            Const.player.transform.rotation = ChangeRotation;
                        }
                    }
                }
            }
            else
            {
                Const.playerGlobalVariableAgent.WindSpeed = Vector3.zero;
            }
        }
        else
        {
            Const.playerGlobalVariableAgent.WindSpeed = Vector3.zero;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == TAG_WIND)
        {
            mWindObject = other.gameObject;
            mInWind = true;
        }
        else if (other.gameObject.tag == TAG_ELUDE)
        {
            mInElude = true;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == TAG_WIND)
        {
            mWindObject = null;
            mInWind = false;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
        }
        else if (other.gameObject.tag == TAG_ELUDE)
        {
            mInElude = false;
        }
    }

    #endregion
}

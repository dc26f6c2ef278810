/*
 * Drives a flying character from the shared player input. Each physics step turns and moves it
 * along the input direction, handles rising, diving and a steady sink, and starts attacks whose
 * hit detector object is switched on and off by animation progress. The same angle and speed
 * values are also sent to the player's animator as AngleOnMove and Forward. Wwise events for
 * flying, rising and accelerating are started and stopped on condition edges. Update only watches
 * for the crash-land state so it can play that sound once, after which Update does nothing.
 */
using UnityEngine;

public class PlayerWhiteBossControl : MonoBehaviour {
    /// <summary>
    /// Object enabled from 30% to 70% of an Attack-tagged state.
    /// </summary>
    public GameObject AttackDtect;
    [SerializeField]
    private float UpSpeed;
    [SerializeField]
    private float DownSpeed;
    [SerializeField]
    private float ForwardSpeed;
    [SerializeField]
    private float RotationSpeed;
    /// <summary>
    /// Magnitude of the steady sink speed the character settles at when no vertical input is held.
    /// </summary>
    [SerializeField]
    private float Gravity;
    [SerializeField]
    private GameObject FlyParticle;
    [SerializeField]
    private GameObject BeatenParticle;
    [SerializeField]
    private ParticleSystem FlyUpParticle;
    [SerializeField]
    private ParticleSystem FlyFastParticle;

    private Transform camera;
    private Animator animator;
    private Rigidbody rigidbody;
    private readonly string TAG_LOCOMOTION = "Locomotion";
    private readonly string TAG_ATTACK = "Attack";
    private readonly string TAG_CRASHLAND = "CrashLand";
    private readonly int HASH_SPEED = Animator.StringToHash("speed");
    private readonly int HASH_ANGLE = Animator.StringToHash("angle");
    private readonly int HASH_ATTACK = Animator.StringToHash("attack");
    private readonly int HASH_ANGLEONMOVE = Animator.StringToHash("AngleOnMove");
    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    public AkEvent AkFly;
    public AkEvent AkAccelerate;
    public AkEvent AkRise;
    public AkEvent AkSlash;
    public AkEvent AkCrashLand;
	/// <summary>
	/// Set once the detector has been enabled for the current attack; cleared when a new attack is
	/// triggered.
	/// </summary>
	private bool mIsTag = false;
	/// <summary>
	/// Set after the crash-land sound plays; it stops Update but not FixedUpdate.
	/// </summary>
	private bool mIsEnd = false;
    /// <summary>
    /// Edge flags for the fly, rise and accelerate sounds, so each event starts once when its
    /// condition begins and stops once, with a 200 ms linear fade, when it ends.
    /// </summary>
    private bool mSwitch1 = false;
    private bool mSwitch2 = false;
    private bool mSwitch3 = false;
    void Awake()
    {
        animator = GetComponent<Animator>();
        camera = Camera.main.transform;
        rigidbody = GetComponent<Rigidbody>();
        mIsTag = false;
        mIsEnd = false;
    }
    // Use this for initialization
    void Start ()
    {
	}
	// Update is called once per frame
	void Update ()
    {
        if (mIsEnd)
        {
            return;
        }
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsTag(TAG_CRASHLAND))
            {
                // Reaching 95% of a CrashLand-tagged state plays AkCrashLand once.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f && !mIsEnd)
                {
                    mIsEnd = true;
                    AkCrashLand.HandleEvent(AkCrashLand.gameObject);
                }
            }  
        }
    }
    private void FixedUpdate()
    {
        LocomotionControl();
        AttactControl();
    }
    private void LocomotionControl()
    {
        {
            Vector3 dir = Const.playerGlobalVariableAgent.GetInputDirection();
            // Input is clamped to length 1, and anything under 0.1 is treated as no input.
            if (dir.magnitude > 1)
            {
                dir.Normalize();
            }
            if (dir.magnitude >= 0.1f)
            {
                // The sign of the cross product's y gives the turn side: it is positive when the
                // input points to the character's right.
                Vector3 tmpV3 = Vector3.Cross(transform.forward, dir);
                float tmpAngle = Vector3.Angle(transform.forward, dir);
                // Rotation stops within 2 degrees of the input heading, and each step turns at
                // most deltaTime*RotationSpeed degrees.
                if (tmpAngle >= 2.0f)
                {
                    var tmpQ = Quaternion.LookRotation(dir, Vector3.up);
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, tmpQ, Time.deltaTime * RotationSpeed);
                }
                // This is the signed angle in quarter turns: 90 degrees right gives 1, 45 degrees
                // left gives -0.5, and straight behind gives ±2.
                float tmpFloat = tmpAngle * ((tmpV3.y >= 0) ? 1 : -1) / 90f;
                animator.SetFloat(HASH_ANGLE, tmpFloat, 0.5f, Time.deltaTime);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_ANGLEONMOVE, tmpFloat, 0.5f, Time.deltaTime);
                // Holding the right bumper triples the speed parameter, so full stick gives 3;
                // unboosted input tops out at 1.
                if (Const.playerGlobalVariableAgent.InputRightBumperButtonIncessant)
                {
                    animator.SetFloat(HASH_SPEED, dir.magnitude * 3.0f, 0.5f, Time.deltaTime);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_FORWARD, dir.magnitude * 3.0f, 0.5f, Time.deltaTime);
                }
                else
                {
                    animator.SetFloat(HASH_SPEED, dir.magnitude, 0.5f, Time.deltaTime);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_FORWARD, dir.magnitude, 0.5f, Time.deltaTime);
                }
                // Velocity uses the damped animator value, not raw input, so movement eases in and
                // out over the 0.5 damp time while the y velocity is kept.
                rigidbody.velocity = transform.forward * animator.GetFloat(HASH_SPEED) * ForwardSpeed + rigidbody.velocity.y * Vector3.up;
            }
            else
            {
                animator.SetFloat(HASH_ANGLE, 0, 0.5f, Time.deltaTime);
                animator.SetFloat(HASH_SPEED, 0, 0.5f, Time.deltaTime);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_ANGLEONMOVE, 0, 0.5f, Time.deltaTime);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_FORWARD, 0, 0.5f, Time.deltaTime);
                // With no input the damped speed decays toward 0, so the character glides to a
                // stop instead of halting.
                rigidbody.velocity = transform.forward * animator.GetFloat(HASH_SPEED) * ForwardSpeed + rigidbody.velocity.y * Vector3.up;
            }

            // Rise takes priority over dive when both are held.
            if (Const.playerGlobalVariableAgent.InputAButtonIncessant || Const.playerGlobalVariableAgent.InputRightTrigger >= 0.5f)
            {
                rigidbody.AddForce(Vector3.up * UpSpeed, ForceMode.Acceleration);
                FlyUpParticle.Play();
            }
            else if (Const.playerGlobalVariableAgent.InputYButtonIncessant || Const.playerGlobalVariableAgent.InputLeftTrigger >= 0.5f)
            {
                rigidbody.AddForce(-Vector3.up * DownSpeed, ForceMode.Acceleration);
                FlyUpParticle.Stop();
            }
            else
            {
                FlyUpParticle.Stop();
                // Without vertical input, y speed moves by 20 per second, is capped at 50 either
                // way, and settles at -Gravity. Example with Gravity 2 and fixedDeltaTime 0.02:
                // rising at 5 becomes 4.6 next step; falling at -1 is clamped straight to -2;
                // falling at -10 becomes -9.6 and keeps climbing until -2.
                float tmpYvalue = rigidbody.velocity.y;
                if (tmpYvalue >= 0f)
                {
                    tmpYvalue = tmpYvalue - Time.fixedDeltaTime * 20f;
                    tmpYvalue = Mathf.Clamp(tmpYvalue, -Gravity, 50f);
                }
                else
                {
                    tmpYvalue = tmpYvalue + Time.fixedDeltaTime * 20f;
                    tmpYvalue = Mathf.Clamp(tmpYvalue, -50f, -Gravity);
                }
                rigidbody.velocity = Vector3.Scale(rigidbody.velocity, new Vector3(1.0f, 0.0f, 1.0f)) + Vector3.up * tmpYvalue;
            }
            //fastparticle
            if (animator.GetFloat(HASH_SPEED) >= 1.5f)
            {
                FlyFastParticle.Play();
            }
            else
            {
                FlyFastParticle.Stop();
            }
            //Sound
            {
                if (!mSwitch1 && dir.magnitude >= 0.1f)
                {
                    mSwitch1 = true;
                    AkFly.HandleEvent(AkFly.gameObject);
                }
                else if (mSwitch1 && dir.magnitude < 0.1f)
                {
                    mSwitch1 = false;
                    AkFly.Stop(200, AkCurveInterpolation.AkCurveInterpolation_Linear);
                }
            }
            if (!mSwitch2 && (Const.playerGlobalVariableAgent.InputAButtonIncessant || Const.playerGlobalVariableAgent.InputRightTrigger >= 0.5f))
            {
                mSwitch2 = true;
                AkRise.HandleEvent(AkRise.gameObject);
            }
            else if (mSwitch2 && !Const.playerGlobalVariableAgent.InputAButtonIncessant && Const.playerGlobalVariableAgent.InputRightTrigger < 0.5f)
            {
                mSwitch2 = false;
                AkRise.Stop(200, AkCurveInterpolation.AkCurveInterpolation_Linear);
            }
            if (!mSwitch3 && animator.GetFloat(HASH_SPEED) >= 1.5f)
            {
                mSwitch3 = true;
                AkAccelerate.HandleEvent(AkAccelerate.gameObject);
            }
            else if (mSwitch3 && animator.GetFloat(HASH_SPEED) < 1.5f)
            {
                mSwitch3 = false;
                AkAccelerate.Stop(200, AkCurveInterpolation.AkCurveInterpolation_Linear);
            }
        }
    }
    private void AttactControl()
    {
        // An attack can only start from a Locomotion-tagged state that is not in transition.
        // Resetting mIsTag re-arms the detector for the new swing.
        if (Const.playerGlobalVariableAgent.InputXButtonDown)
        {
            AnimatorStateInfo tmpInfoAlpha = animator.GetCurrentAnimatorStateInfo(0);
            if (tmpInfoAlpha.IsTag(TAG_LOCOMOTION) && !animator.IsInTransition(0))
            {
                animator.SetTrigger(HASH_ATTACK);
                mIsTag = false;
            }
        }
        {
            // The disable check runs before the enable check. On a step that jumps past 0.7 before
            // the detector is on, it is switched on this step and off on the next.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsTag(TAG_ATTACK))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f && mIsTag)
                {
                    AttackDtect.SetActive(false);
                }
            }
        }
        {
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (info.IsTag(TAG_ATTACK))
            {
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.3f && !mIsTag)
                {
                    mIsTag = true;
                    AkSlash.HandleEvent(AkSlash.gameObject);
                    AttackDtect.SetActive(true);
                }
            }
        }
    }
    //用于boss2
    public void HideBeatenParticle()
    {
        BeatenParticle.SetActive(false);
    }
    public void DisplayBeatenParticle()
    {
        BeatenParticle.SetActive(true);
    }
    private void MoveAndRotate()
    {
    }
    private void AttackDetect()
    {
    }
}

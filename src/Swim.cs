/*
 * Drives swimming for a character whose parent transform this component moves. On enable it swaps
 * the animator to the swim controller and creates a Rigidbody anchor with a sphere collider, plus
 * two aim targets for the Aim IK solver; on disable it destroys them and restores the player
 * controller. Update turns stick, camera and button input into animator flags and a
 * camera-relative direction. FixedUpdate then steers and pushes the anchor in Rotate, and copies
 * the anchor's rotation and a height-adjusted position onto the parent. Animator state names and
 * the divingOffsetY, speedBoost and UTurn parameters decide which height and motion rules apply.
 */
using UnityEngine;

public class Swim : MonoBehaviour
{
    public RuntimeAnimatorController swimController;
    public RuntimeAnimatorController playerController;
    public WaterBuoyancy.WaterVolume water;
    public ParticleSystem rippleParticle;

    public Animator spindrift;

    private Animator anim;
    private Rigidbody rigidBody;
    
    /// <summary>
    /// True when the summed absolute input exceeds 0.1, unless the surface turn check in
    /// updateInput clears it. It gates the swim force and the U-turn test.
    /// </summary>
    private bool isMoving = false;
    /// <summary>
    /// Set when dive input drops below -0.1. Cleared only once the anchor rises above
    /// underwaterLimit while swim_dive is neither the current nor the next state.
    /// </summary>
    private bool underwater = false;
    private bool handRaisIng = false;

    private float v;
    private float h;
    /// <summary>
    /// -1 while the A button is held, 0 otherwise; h and v are the raw stick axes. All three are
    /// zero while the component is not interactive.
    /// </summary>
    private float dive;

    /// <summary>
    /// Stick input mapped onto the camera's flattened forward and right, so it is horizontal and
    /// its length follows stick deflection.
    /// </summary>
    private Vector3 leftstickDirection;

    /// <summary>
    /// The last move direction longer than 0.1. It is kept while input is idle, so the U-turn test
    /// still compares against it.
    /// </summary>
    private Vector3 direction;
    private Vector3 lerpedDirection;
    /// <summary>
    /// The heading the anchor rotates toward; Rotate eases it toward the input heading. It is reset
    /// to the anchor's rotation whenever steering control is handed back.
    /// </summary>
    private Quaternion lerpedRot;
    private bool interactive;
    private bool enableLookWeight;

    /// <summary>
    /// Animator parameter IDs, hashed once in Awake.
    /// </summary>
    private int isMovingBool;
    private int underwaterBool;
    private int uTurnBool;
    private int turnLRFloat;
    private int speedBoostFloat;
    private int divingOffsetYFloat;

    /// <summary>
    /// Scales both the swim force in Rotate and the direct forward moves during U-turns and dives.
    /// </summary>
    public float kVelocityMultiplier = 4.0f;

    /// <summary>
    /// Upper bound of the aim IK weight while look weight is enabled.
    /// </summary>
    private float lookWeightLimit = 0.75f;
    private float noiseY;
    /// <summary>
    /// Phase of the idle bob. A negative value is a pause, 0 to 1 eases toward noiseY, and 1 to 2
    /// eases back to 0.
    /// </summary>
    private float noiseYProgress = 0.0f;

    private float idleOffsetY = -0.18f;
    /// <summary>
    /// At the surface the parent sits this far below the anchor; idleOffsetY adds a further drop in
    /// the idle states.
    /// </summary>
    private float baseOffsetY = -0.30f;
    
    /// <summary>
    /// Set one unit below the water object's origin and refreshed every physics step. Leaving
    /// underwater requires the anchor to be above this height.
    /// </summary>
    private float underwaterLimit;

    /// <summary>
    /// Cached in Update and reused by the physics-step code, so FixedUpdate work scales by the last
    /// frame's delta.
    /// </summary>
    private float deltaTime;
    
    /// <summary>
    /// The physics body that actually swims. Each physics step the parent copies its rotation and
    /// derives its position from it.
    /// </summary>
    private GameObject anchorObject;
    private GameObject lookTarget;
    private GameObject lookPoleTarget;

    private RootMotion.FinalIK.IKSolverAim lookSolver;

    void Awake(){
        isMovingBool = Animator.StringToHash("Swimming");
        underwaterBool = Animator.StringToHash("Underwater");
        uTurnBool = Animator.StringToHash("UTurn");
        turnLRFloat = Animator.StringToHash("TurnLR");
        speedBoostFloat = Animator.StringToHash("speedBoost");
        divingOffsetYFloat = Animator.StringToHash("divingOffsetY");
    }

    void OnEnable()
    {
        spindrift.gameObject.SetActive(true);
        spindrift.Play("langhua");
        rippleParticle.gameObject.SetActive(true);
        leftstickDirection = Vector3.zero;

        anim = gameObject.GetComponent<Animator>();
        anim.runtimeAnimatorController = swimController;

        // The anchor is created fresh on each enable and destroyed in OnDisable, so no body state
        // carries over between swims.
        anchorObject = new GameObject("PlayerAnchor");
        anchorObject.layer = LayerMask.NameToLayer("Player");
        rigidBody = anchorObject.AddComponent<Rigidbody>();
        SphereCollider sphereCollider = anchorObject.AddComponent<SphereCollider>();
        sphereCollider.radius = 0.8f;

        lookTarget = new GameObject("LookTarget");
        lookPoleTarget = new GameObject("LookPoleTarget");

        // All helpers start at the parent's pose, so the first physics step does not jump. This
        // requires a parent transform.
        anchorObject.transform.position = transform.parent.position;
        anchorObject.transform.rotation = transform.parent.rotation;
        lookPoleTarget.transform.position = transform.parent.position;
        lookPoleTarget.transform.rotation = transform.parent.rotation;
        lookTarget.transform.position = transform.parent.position;
        lookTarget.transform.rotation = transform.parent.rotation;

        // Copies the mass of the nearest Rigidbody at or above this object. Gravity is off, so
        // only added forces, direct moves and drag move the anchor.
        rigidBody.mass = GetComponentInParent<Rigidbody>().mass;
        rigidBody.useGravity = false;
        rigidBody.drag = 1.6f;
        rigidBody.angularDrag = 2.0f;
        // Aim IK is pointed at the two helpers, which Rotate places 1000 units out along the
        // anchor's facing and an up direction.
        lookSolver = (RootMotion.FinalIK.IKSolverAim)GetComponent<RootMotion.FinalIK.AimIK>().GetIKSolver();
        lookSolver.target = lookTarget.transform;
        lookSolver.poleTarget = lookPoleTarget.transform;

        // Seeds every smoothing state with the current facing, so steering begins with no pending
        // turn.
        direction = transform.parent.forward;
        lerpedDirection = direction;
        lerpedRot = transform.parent.rotation;
        interactive = true;
    }

    void OnDisable()
    {
        spindrift.gameObject.SetActive(false);
        rippleParticle.gameObject.SetActive(false);
        leftstickDirection = Vector3.zero;
        Destroy(anchorObject);
        Destroy(lookTarget);
        Destroy(lookPoleTarget);
        handRaisIng = false;
        // Zeroes layer 1 before swapping back to the player controller.
        anim.SetLayerWeight(1, 0);
        anim.runtimeAnimatorController = playerController;
    }
	
	private void Start () 
    {
	    
	}

    private void Update()
    {
        deltaTime = Time.deltaTime;
        updateInput();

        // Ripples play only at the surface; the isPlaying checks call Stop or Play only when the
        // state changes.
        if (underwater)
        {
            if (rippleParticle.isPlaying)
            {
                rippleParticle.Stop();
            }
        }
        else
        {
            if (!rippleParticle.isPlaying)
            {
                rippleParticle.Play();
            }
        }
    }

    void FixedUpdate()
    {
        updateTransform();
    }

    /// <summary>
    /// While interactive, the left stick steers and the A button held dives; otherwise all input axes are zeroed.
    /// </summary>
    void updateInput()
    {
        AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
        if (!interactive)
        {
            h = 0f;
            v = 0f;
            dive = 0f;
        }
        else
        {
            h = Const.playerGlobalVariableAgent.InputLeftStickX;
            v = Const.playerGlobalVariableAgent.InputLeftStickY;
            dive = Const.playerGlobalVariableAgent.InputAButtonIncessant ? -1f : 0f;
        }

        // Leaving underwater needs both the anchor above underwaterLimit and no swim_dive as the
        // current or next state, so a dive in progress is not cut short.
        if (underwater)
        {
            Vector3 position = anchorObject.transform.position;
            if (position.y > underwaterLimit)
            {
                if (!animatorStateInfo.IsName("swim_dive"))
                {
                    AnimatorStateInfo animatorStateInfoNext = anim.GetNextAnimatorStateInfo(0);
                    if (!animatorStateInfoNext.IsName("swim_dive"))
                    {
                        underwater = false;
                    }
                }
            }
        }
        else
        {
            // Only dive input enters underwater; dive is -1 while A is held, which passes this
            // test.
            if (dive < -0.1f)
            {
                underwater = true;
            }
        }

        // Largest angle between facing and stick at which surface movement is allowed; it is wider
        // once swim_move1 plays. A stick 90 degrees off the facing stops movement from idle (90 >
        // 60) but keeps swim_move1 going (90 < 120).
        float directionAngleDiff;
        if (animatorStateInfo.IsName("swim_move1"))
        {
            directionAngleDiff = 120.0f;
        }
        else
        {
            directionAngleDiff = 60.0f;
        }
        isMoving = (Mathf.Abs(h) + Mathf.Abs(v) + Mathf.Abs(dive)) > 0.1f;
        // Camera.main must exist. Its axes are flattened and renormalised so camera pitch does not
        // shorten the input.
        Vector3 forward = Camera.main.transform.forward;
        forward = new Vector3(forward.x, 0f, forward.z);
        forward = forward.normalized;
        Vector3 right = Camera.main.transform.right;
        right = new Vector3(right.x, 0f, right.z);
        right = right.normalized;
        leftstickDirection = forward * v + right * h;

        // At the surface without dive input, a stick pointing too far from the anchor's facing
        // clears isMoving, so Rotate adds no swim force until the facing has turned.
        if (!underwater && dive >= 0 && Vector3.Angle(anchorObject.transform.forward, leftstickDirection) > directionAngleDiff)
        {
            isMoving = false;
        }

        anim.SetBool(underwaterBool, underwater);
        anim.SetBool(isMovingBool, isMoving);
    }

    void updateTransform()
    {
        AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
        AnimatorTransitionInfo animatorTransitionInfo = anim.GetAnimatorTransitionInfo(0);

        {
            // The water level is sampled at the parent's position.
            float waterLevel = water.GetWaterLevel(transform.parent.position);
            underwaterLimit = water.transform.position.y - 1.0f;
            // The aim IK weight ramps up at 1/0.6 per second to lookWeightLimit (0 to 0.75 in 0.45
            // s). It ramps down at 1/0.4 per second to 0 (0.75 to 0 in 0.3 s).
            if (enableLookWeight)
            {
                lookSolver.IKPositionWeight += deltaTime / 0.6f;
                if (lookSolver.IKPositionWeight > lookWeightLimit)
                {
                    lookSolver.IKPositionWeight = lookWeightLimit;
                }
            }
            else
            {
                lookSolver.IKPositionWeight -= deltaTime / 0.4f;
                if (lookSolver.IKPositionWeight < 0)
                {
                    lookSolver.IKPositionWeight = 0;
                }
            }
            // Rotate moves and turns the anchor first; its rotation is then copied to the parent.
            Rotate();
            transform.parent.rotation = rigidBody.rotation;

            Vector3 position;
            float offsetY = idleOffsetY;
            if (animatorStateInfo.IsName("swim_move1"))
            {
                offsetY = 0.0f;
            }
            // In the surface states, the anchor is pinned to the water level and the parent hangs
            // baseOffsetY plus offsetY below it.
            if (animatorStateInfo.IsName("swim_idle") || animatorStateInfo.IsName("swim_move1") ||
                        animatorStateInfo.IsName("swim_idle_left") || animatorStateInfo.IsName("swim_idle_right"))
            {
                AnimatorStateInfo animatorStateInfoNext = anim.GetNextAnimatorStateInfo(0);
                if (animatorStateInfo.IsName("swim_idle"))
                {
                    // While the bob is paused, each step has a deltaTime/0.3 chance to start a bob
                    // of up to 0.03 units either way. Otherwise the pause counts up by deltaTime
                    // and ends on its own, reusing the last amplitude.
                    if (noiseYProgress < 0f && UnityEngine.Random.Range(0f, 1f) < deltaTime / 0.3f)
                    {
                        noiseYProgress = 0f;
                        noiseY = UnityEngine.Random.Range(-0.03f, 0.03f);
                    }
                    if (noiseYProgress >= 0f)
                    {
                        if (noiseYProgress < 1f)
                        {
                            offsetY += Mathf.SmoothStep(0f, noiseY, noiseYProgress);
                        }
                        else
                        {
                            offsetY += Mathf.SmoothStep(noiseY, 0f, noiseYProgress - 1f);
                        }
                        // Each half of a bob takes 0.4 s. After both halves, a new pause of 0.05
                        // to 0.2 s is drawn.
                        noiseYProgress += deltaTime / 0.4f;
                        if (noiseYProgress > 2f)
                        {
                            noiseYProgress = UnityEngine.Random.Range(-0.2f, -0.05f);
                        }
                    }
                    else
                    {
                        noiseYProgress += deltaTime;
                    }
                    setLookWeight(1);
                }
                else if (animatorStateInfo.IsName("swim_move1"))
                {
                    // Sets a 1 s pause for when idle resumes; the random start can cut it short.
                    noiseYProgress = -1f;
                    setLookWeight(0);
                }
                // During a transition out of swim_move1, the drop grows as the square root of
                // progress. Halfway through, sqrt(0.5) x -0.18 gives about -0.127.
                if (animatorStateInfo.IsName("swim_move1"))
                {
                    float normalizedTime = animatorTransitionInfo.normalizedTime;
                    if (normalizedTime > 0)
                    {
                        offsetY = Mathf.Pow(normalizedTime, 0.5f) * idleOffsetY;
                    }
                }
                // Entering swim_move1 fades the drop to zero along a half cosine: factor 1 at the
                // start, 0.5 halfway, 0 at the end.
                if (animatorStateInfoNext.IsName("swim_move1"))
                {
                    float normalizedTime = animatorTransitionInfo.normalizedTime;
                    offsetY = (Mathf.Cos(normalizedTime * Mathf.PI) + 1.0f) * 0.5f * offsetY;
                    setLookWeight(0);
                }
                // Entering swim_dive fades the drop linearly instead.
                if (animatorStateInfoNext.IsName("swim_dive"))
                {
                    float normalizedTime = animatorTransitionInfo.normalizedTime;
                    offsetY = (1.0f - normalizedTime) * offsetY;
                    setLookWeight(0);
                }
                position = anchorObject.transform.position;
                // The parent keeps the anchor's x and z but takes its height from the pinned water
                // level plus the offsets.
                anchorObject.transform.position = new Vector3(anchorObject.transform.position.x, waterLevel, anchorObject.transform.position.z);
                position = new Vector3(position.x, anchorObject.transform.position.y + baseOffsetY + offsetY, position.z);
            }
            else if (animatorStateInfo.IsName("swim_dive") &&
                     !animatorTransitionInfo.IsName("swim_dive -> swim_move2") &&
                     !animatorTransitionInfo.IsName("swim_dive -> swim_idle2"))
            {
                // In the dive, the negated divingOffsetY runs the anchor from the water level
                // (offset 0) down to 0.5 below underwaterLimit (offset 1), while the parent's drop
                // fades out. With a water level of 0 and underwaterLimit of -1, offset 0.5 puts
                // the anchor at -0.75 and the parent at -0.9.
                float offset = -anim.GetFloat(divingOffsetYFloat);
                float compressDiveY = (underwaterLimit - 0.5f - waterLevel) * offset;
                position = anchorObject.transform.position;
                anchorObject.transform.position = new Vector3(anchorObject.transform.position.x, waterLevel + compressDiveY, anchorObject.transform.position.z);
                position = new Vector3(position.x, anchorObject.transform.position.y + baseOffsetY * (1f - offset), position.z);
            }
            else if (animatorStateInfo.IsName("swim_out") || animatorStateInfo.IsName("swim_up") || animatorTransitionInfo.IsName("swim_move2 -> swim_up") || animatorTransitionInfo.IsName("Turn Blend Tree -> swim_up"))
            {
                // Surfacing mirrors the dive: divingOffsetY -1 puts the anchor at underwaterLimit,
                // and 0 puts it at the water level. Meanwhile the parent's drop grows to
                // baseOffsetY plus idleOffsetY (-0.48).
                float offset = anim.GetFloat(divingOffsetYFloat) + 1f;
                float compressDiveY = (waterLevel - underwaterLimit) * offset;
                position = anchorObject.transform.position;
                anchorObject.transform.position = new Vector3(anchorObject.transform.position.x, underwaterLimit + compressDiveY, anchorObject.transform.position.z);
                position = new Vector3(position.x, anchorObject.transform.position.y + (baseOffsetY + idleOffsetY) * offset, position.z);
            }
            else
            {
                // Any other state, such as free underwater swimming, lets the parent follow the
                // anchor exactly.
                position = anchorObject.transform.position;
                position = new Vector3(position.x, anchorObject.transform.position.y, position.z);
            }
            transform.parent.position = position;
        }
    }

    void Rotate()
    {
        Vector3 finalMoveDirection = leftstickDirection;
        if (underwater)
        {
            // Underwater, dive input adds a downward component, so holding A while steering gives
            // a sloped direction.
            finalMoveDirection = finalMoveDirection + Vector3.up * dive;
        }
        Vector3 currentForward = anchorObject.transform.forward;
        Vector3 currentForwardOnPlane = new Vector3(currentForward.x, 0, currentForward.z);
        // A nearly vertical forward has no usable flat part, so the anchor's up axis stands in,
        // negated when the forward points upward.
        if (currentForwardOnPlane.magnitude < 0.01f)
        {
            if (currentForward.y > 0)
            {
                currentForwardOnPlane = -anchorObject.transform.up;
            }
            else
            {
                currentForwardOnPlane = anchorObject.transform.up;
            }
        }
        // Input under 0.1 keeps the current flat heading and leaves direction unchanged.
        if (finalMoveDirection.magnitude > 0.1f)
        {
            direction = finalMoveDirection;
        }
        else
        {
            finalMoveDirection = currentForwardOnPlane.normalized;
        }

        Vector3 upDirection = Vector3.up;
        // A move straight up or down cannot use world up as the up hint, so the anchor's own up is
        // used.
        if (finalMoveDirection.x == 0 && finalMoveDirection.z == 0)
        {
            upDirection = anchorObject.transform.up;
        }
        Vector3.OrthoNormalize(ref finalMoveDirection, ref upDirection);
        Quaternion lookRot = Quaternion.LookRotation(finalMoveDirection, upDirection);
        // During a U-turn, or while swim_dive is current or next, the anchor is moved straight
        // along its forward by speedBoost x kVelocityMultiplier per second rather than by force.
        if (anim.GetBool(uTurnBool))
        {
            anchorObject.transform.position += anchorObject.transform.forward *
                anim.GetFloat(speedBoostFloat) * kVelocityMultiplier * deltaTime;
        }
        else
        {
            AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo animatorStateInfoNext = anim.GetNextAnimatorStateInfo(0);
            if (animatorStateInfo.IsName("swim_dive") ||
                animatorStateInfoNext.IsName("swim_dive"))
            {
                anchorObject.transform.position += anchorObject.transform.forward *
                    anim.GetFloat(speedBoostFloat) * kVelocityMultiplier * deltaTime;
            }
            else
            {
                // When not interactive at the surface, heading into swim_up levels the anchor
                // toward its flat heading by transition progress; otherwise the anchor takes the
                // parent's rotation. When not interactive underwater, this branch changes nothing.
                if (!interactive)
                {
                    if (!underwater)
                    {
                        AnimatorStateInfo animatorStateInfoNow = anim.GetNextAnimatorStateInfo(0);
                        AnimatorTransitionInfo animatorTransitionInfo = anim.GetAnimatorTransitionInfo(0);
                        if (animatorStateInfoNow.IsName("swim_up"))
                        {
                            lookRot = Quaternion.LookRotation(currentForwardOnPlane, Vector3.up);
                            float lookRotDiffAngle = Quaternion.Angle(anchorObject.transform.rotation, lookRot);
                            Quaternion finalLookRot = Quaternion.Lerp(anchorObject.transform.rotation, lookRot, animatorTransitionInfo.normalizedTime);
                            rigidBody.MoveRotation(finalLookRot);
                        }
                        else
                        {
                            anchorObject.transform.rotation = transform.parent.rotation;
                        }
                    }
                }
                else
                {
                    // A direction more than 160 degrees away from the facing, while moving
                    // underwater, starts a U-turn instead of steering.
                    if (Vector3.Angle(anchorObject.transform.forward, direction) > 160f && underwater && isMoving)
                    {
                        startUTurn();
                    }
                    else
                    {
                        Vector3 turnAxis = (finalMoveDirection - anchorObject.transform.forward);
                        Vector3 v = Math3d.ProjectVectorOnPlane(anchorObject.transform.up, finalMoveDirection);
                        float angle = Vector3.Angle(anchorObject.transform.forward, v);
                        float sign = Vector3.Dot(turnAxis, anchorObject.transform.right);
                        sign = sign < 0 ? -1 : 1;
                        // The turn amount saturates at 30 degrees, so 15 degrees to the right
                        // gives 0.5. The sign comes from which side of the facing the move
                        // direction lies on.
                        float realValue = Mathf.Clamp(sign * angle / 30f, -1f, 1f);
                        float animSpeedForFloatBlend = Mathf.Abs(realValue - anim.GetFloat(turnLRFloat));
                        // The Lerp factor deltaTime/(0.2 x gap) moves TurnLR a fixed deltaTime/0.2
                        // per step, or 5 units a second. At 0.02 s that is 0.1, and a factor above
                        // 1 simply lands on the target.
                        if (animSpeedForFloatBlend > 0f)
                        {
                            realValue = Mathf.Lerp(anim.GetFloat(turnLRFloat), realValue, 1f / animSpeedForFloatBlend * deltaTime / 0.2f);
                        }
                        anim.SetFloat(turnLRFloat, realValue);

                        float lookRotDiffAngle = Quaternion.Angle(lerpedRot, lookRot);
                        float smoothedAngle = 5f;
                        // lerpedRot eases toward the input heading at roughly 72 degrees a second
                        // (360/5); the zero check avoids dividing by zero.
                        if (lookRotDiffAngle != 0)
                        {
                            lerpedRot = Quaternion.Lerp(lerpedRot, lookRot, 360f / (float)lookRotDiffAngle * deltaTime / smoothedAngle);
                        }
                        lerpedDirection = lerpedRot * Vector3.forward;
                        lookRotDiffAngle = Quaternion.Angle(anchorObject.transform.rotation, lerpedRot);
                        float kAngleSpeedMax = 5f;
                        float kAnglePower = 1f;
                        // The anchor turns toward lerpedRot at 360/smoothedAngle degrees a second,
                        // where smoothedAngle = 5/(1 + 2 x speed): 72 degrees a second at rest and
                        // 360 at speed 2. With less than 45 degrees left, the rate is scaled by
                        // gap/45 so the turn eases out; 15 degrees left at rest gives 24 degrees a
                        // second.
                        smoothedAngle = kAngleSpeedMax / (kAnglePower + rigidBody.velocity.magnitude * 2f);
                        if (lookRotDiffAngle > 0)
                        {
                            if (lookRotDiffAngle < 45f)
                            {
                                smoothedAngle *= 45.0f / lookRotDiffAngle;
                            }
                            Quaternion targetLookQuaternion = Quaternion.RotateTowards(anchorObject.transform.rotation, lerpedRot, 360f / (float)smoothedAngle * deltaTime);
                            anchorObject.transform.rotation = targetLookQuaternion;
                        }

                        // After each step the look target sits 1000 units along the anchor's
                        // forward, so this direction is the anchor's facing. The zero check covers
                        // a target sitting on the anchor.
                        Vector3 lookTargetDir = (lookTarget.transform.position - anchorObject.transform.position);
                        if (lookTargetDir == Vector3.zero)
                        {
                            lookTargetDir = anchorObject.transform.forward;
                        }
                        Quaternion lookRot2 = Quaternion.LookRotation(lookTargetDir);
                        lookRotDiffAngle = Quaternion.Angle(lookRot2, lookRot);
                        // Look smoothing runs at about 450 degrees a second at the surface and 180
                        // underwater, and eases out under 30 degrees in the same way.
                        smoothedAngle = 0.8f;
                        if (underwater)
                        {
                            smoothedAngle = 2f;
                        }
                        if (lookRotDiffAngle > 0)
                        {
                            if (lookRotDiffAngle < 30f)
                            {
                                smoothedAngle *= 30.0f / lookRotDiffAngle;
                            }
                            lookTarget.transform.rotation = Quaternion.Lerp(lookRot2, lookRot, (360f / (float)lookRotDiffAngle) * deltaTime / smoothedAngle);
                        }
                        lookTarget.transform.position = anchorObject.transform.position + anchorObject.transform.forward * 1000f;

                        // The IK pole points along a slightly forward-tilted local up underwater,
                        // and along world up at the surface.
                        Vector3 aimAtUpPoint;
                        if (underwater)
                        {
                            aimAtUpPoint = anchorObject.transform.TransformDirection(new Vector3(0f, 1.0f, 0.2f));
                        }
                        else
                        {
                            aimAtUpPoint = Vector3.up;
                        }
                        lookPoleTarget.transform.position = aimAtUpPoint.normalized * 1000f + anchorObject.transform.position;

                        // The force is 1 plus speedBoost, less 0.4 whenever speedBoost is
                        // positive, times kVelocityMultiplier. A speedBoost of 1 gives 6.4, and 0
                        // gives 4.
                        if (isMoving)
                        {
                            float speedBoost = anim.GetFloat(speedBoostFloat);
                            if (speedBoost > 0f)
                            {
                                speedBoost = speedBoost - 0.4f;
                            }
                            rigidBody.AddForce(anchorObject.transform.forward * (1f + speedBoost) * kVelocityMultiplier);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns an up vector for a given forward. For a nearly vertical forward it uses the anchor's
    /// flattened backward, or its up when that is vertical too, and reverses it for a downward
    /// forward. Otherwise it rotates forward 90 degrees about the horizontal axis across it, giving
    /// a vector perpendicular to forward in their shared vertical plane.
    /// </summary>
    private Vector3 getLookUpDirection(Vector3 forward)
    {
        Vector3 out_up = Vector3.up;
        if (forward.x * forward.x + forward.z * forward.z < 0.001f)
        {
            out_up = -anchorObject.transform.forward;
            if (Mathf.Abs(out_up.x) < 0.1f && Mathf.Abs(out_up.z) < 0.1f)
            {
                if (out_up.y > 0)
                {
                    out_up = anchorObject.transform.up;
                }
                else
                {
                    out_up = -anchorObject.transform.up;
                }
            }
            out_up = new Vector3(out_up.x, 0f, out_up.z);
            out_up.Normalize();
            if (forward.y < 0f)
            {
                out_up = -out_up;
            }
            Debug.Log("up1");
        }
        else
        {
            Vector3 up0 = Vector3.Cross(Vector3.up, forward);
            Quaternion up1 = Quaternion.AngleAxis(-90f, up0);
            out_up = up1 * forward;
            Debug.Log("up2 forward=" + forward.ToString("0.0000000"));
        }
        return out_up;
    }

    /// <summary>
    /// Turns the anchor 180 degrees about its own up, then snaps the parent, input direction,
    /// smoothed heading and look target to the new facing, so no smoothing swings back toward the
    /// old one.
    /// </summary>
    public void flipRotation()
    {
        anchorObject.transform.Rotate(new Vector3(0f, 180f, 0f));
        transform.parent.rotation = anchorObject.transform.rotation;
        direction = anchorObject.transform.forward;
        lerpedDirection = anchorObject.transform.forward;
        lerpedRot = anchorObject.transform.rotation;
        lookTarget.transform.rotation = anchorObject.transform.rotation;
        lookTarget.transform.position = anchorObject.transform.position + anchorObject.transform.forward * 1000f;
    }

    /// <summary>
    /// Turns off input and look weight while the UTurn parameter is set. Rotate then pushes the
    /// anchor forward until finishUTurn restores both.
    /// </summary>
    public void startUTurn()
    {
        anim.SetBool(uTurnBool, true);
        Debug.Log("uTurnBool, true");
        setInteractive(0);
    }

    public void finishUTurn()
    {
        anim.SetBool(uTurnBool, false);
        Debug.Log("uTurnBool, false");
        setInteractive(1);
    }

    /// <summary>
    /// Any nonzero flag enables input and look IK. On enabling, the smoothed heading and look
    /// target restart from the anchor's current facing, so steering does not resume an old turn.
    /// </summary>
    public void setInteractive(int flag)
    {
        interactive = flag != 0;
        Debug.Log("interactive=" + interactive);
        setLookWeight(flag);
        if (interactive)
        {
            lookTarget.transform.position = anchorObject.transform.forward * 1000f + anchorObject.transform.position;
            lerpedDirection = anchorObject.transform.forward;
            lerpedRot = anchorObject.transform.rotation;
        }
    }

    public void setLookWeight(int flag)
    {
        enableLookWeight = flag != 0;
    }
    
    public void OnDrawGizmos()
    {
        if (null != anchorObject)
        {   
            
        }
    }
}

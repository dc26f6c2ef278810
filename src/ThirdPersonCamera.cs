/*
 * Drives a third-person orbit rig that follows a character, reads stick, mouse and trigger input,
 * and places this transform each frame while a Cinemachine brain and virtual cameras handle the
 * rendered view. FixedUpdate and LateUpdate both run RealUpdate with real elapsed time. RealUpdate
 * smooths the look-at height, picks a camera state from archery, targeting and stick input, and
 * has the state's handler (usually CamFreeRotation or rotateToSpecificAngle) write targetPosition.
 * Wall checks then pull that target toward the character before it is applied. The live orbit is
 * kept as distanceUpFree (height) and distanceAwayFree (horizontal range) around lookAt, and
 * UpdateCurrentOffset re-derives them whenever the rig is moved directly.
 */
using UnityEngine;
using Cinemachine;
using VacuumShaders.TheAmazingWireframeShader;
using XInputDotNetPure;
using DG.Tweening;
using Rewired;
using HutongGames.PlayMaker;

public class ThirdPersonCamera : MonoBehaviour
{
    public enum CamStates
    {
        Behind,
        FirstPerson,
        EnteringFirstPerson,
        QuitingFirstPerson,
        Target,
        PullBow,
        Free,
        PullUp,
        Lock,
        LockEnemy,
        BackwardTracking
    };

    private const string strRightStickXAxis = "RightStickXAxis";
    private const string strRightStickYAxis = "RightStickYAxis";
    private const string strLeftStickXAxis = "LeftStickXAxis";
    private const string strLeftStickYAxis = "LeftStickYAxis";
    private const string strMouseScrollWheel = "Mouse ScrollWheel";
    private const string strMouseX = "Mouse X";
    private const string strMouseY = "Mouse Y";
    private const string strLeftTriggerAxis = "LeftTriggerAxis";
    private const string strRightTriggerAxis = "RightTriggerAxis";
    private const string strBButton = "BButton";
    private const string strRightStickButton = "RightStickButton";
    private const string strFire2 = "Fire2";
    private const string strPlayerState = "PlayerState";
    private const string strUpSlideBlockTag = "UpSlideBlock";

    [Header("摄像机")]
    [SerializeField] private Transform cameraXform;

    [Tooltip("观察点偏移量")]
    [SerializeField] private Vector3 lookAtOffset = new Vector3(0,0,0);
    /// <summary>
    /// Point the rig orbits around: followXform position plus lookAtOffset, rebuilt each frame. At
    /// the start of RealUpdate it still holds the previous frame's value.
    /// </summary>
    private Vector3 lookAt;
    /// <summary>
    /// Copy of lookAt whose y may be eased by SmoothLerp. Orbit targets are built around it so
    /// vertical movement of the character reaches the camera gradually.
    /// </summary>
    private Vector3 lookAtSmoothY;

    [SerializeField]
    [Tooltip("自身Y轴移动插值速度")]
    private float axisYLerp = 0.1f;

    [Tooltip("观察点Y轴插值速度")]
    [SerializeField] private AnimationCurve lerpCurve;
    [SerializeField] private AnimationCurve freeRotationCurve;
    [SerializeField] private AnimationCurve stickValueCurve;

    /// <summary>
    /// Seconds the right stick has been held past the dead zone on each axis. CamFreeRotation feeds
    /// the larger of the two into freeRotationCurve, so turning speed can change the longer the
    /// stick is held.
    /// </summary>
    private float rotationXElapse;
    private float rotationYElapse;

    [Tooltip("碰撞层选择")]
    [SerializeField] private LayerMask collitionLayerMask;

    private PlayerStateType currentPlayerState;
    private PlayerSpecialActionType currentSpecialAction;
    [SerializeField] private Transform followXform;

    private readonly int intPlayerState = Animator.StringToHash(strPlayerState);

    private CamStates camSubState = CamStates.EnteringFirstPerson;

    [SerializeField] private float distanceAway = 3f;


    /// <summary>
    /// Live horizontal orbit range. Together with distanceUpFree below (the live height above
    /// lookAt), it is eased by the state handlers and re-measured from the rig's real position by
    /// UpdateCurrentOffset.
    /// </summary>
    [Tooltip("自由模式远近")]
    [SerializeField]
    private float distanceAwayFree;

    [Tooltip("自由模式高低")]
    [SerializeField]
    private float distanceUpFree;

    /// <summary>
    /// Three presets chosen by the player's CameraPanning value (0, 1, 2). distanceAway eases
    /// toward the chosen preset rather than jumping to it.
    /// </summary>
    [SerializeField] private float distanceAwayDefault = 3f;
    [SerializeField] private float distanceAwayFarther = 6f;
    [SerializeField] private float distanceAwayFarthest = 9f;

    /// <summary>
    /// At zero height, CamFreeRotation pulls the horizontal range toward distanceAway times this
    /// value; with the defaults that is 3 × 1.5 = 4.5.
    /// </summary>
    [SerializeField]
    private float distanceAwayMultipler = 1.5f;

    [SerializeField]
    private float distanceUp = 0.5f;

    /// <summary>
    /// Upper height limit in smooth mode is distanceUp times this value, 0.5 × 6 = 3 with the
    /// defaults.
    /// </summary>
    [SerializeField]
    private float distanceUpMultiplier = 6f;

    [Tooltip("自由状态旋转速度")]
    [SerializeField]
    private float freeRotationDegreePerSecond = 10f;

    [SerializeField]
    private float mouseWheelSensitivity = 3f;


    [Tooltip("右摇杆死区")]
    [SerializeField]
    private float rightStickThreshold = 0.1f;

    [Header("跟随速度")]
    [SerializeField]
    private float moveSpeed = 1f;

    /// <summary>
    /// lookAt from the previous RealUpdate. Its difference from the current lookAt is the
    /// character's movement since then, and that movement is added to the rig so the orbit offset
    /// is carried along.
    /// </summary>
    private Vector3 lastLookAt;
    private Vector3 currentForward;

    /// <summary>
    /// x is the smallest horizontal range the camera may reach. y is the lowest height in smooth
    /// mode, so a negative value lets the camera dip below the look-at point.
    /// </summary>
    [Tooltip("远近上下距离限制")]
    [SerializeField]
    private Vector2 camMinDistFromChar = new Vector2(1,-0.5f);


    [Tooltip("拉远近插值速度")]
    [SerializeField]
    private float lerpSmooth = 0.1f;

    [Tooltip("摄像机当前状态")]
    [SerializeField]
    private CamStates camState = CamStates.Free;

    /// <summary>
    /// Holds -1, 0 or +1. It is set to minus the sign of the horizontal stick and cleared when the
    /// stick returns to rest, so stick yaw turns in the opposite direction to the raw axis value.
    /// </summary>
    private float rightXremain;


    private bool isHitingWall = false;

    private bool isLock;

    private Vector3 randomPosition;

    private Vector3 targetPosition;
    private Vector3 lookDir;
    private Vector3 curLookDir;
    private CameraPosition firstPersonCamPos;
    private const float TARGETING_THRESHOLD = 0.5f;
    /// <summary>
    /// Flat unit direction from rig to lookAt, saved as the orbit's heading. The fixed-step branch
    /// of CamFreeRotation rebuilds the target from it without re-measuring the rig.
    /// </summary>
    private Vector3 savedRigToGoal;

    /// <summary>
    /// Offset added to lookAtSmoothY in BackwardTracking. In FirstPerson, its y and z serve as the
    /// target height and range. LockToDefaultOffset fills it.
    /// </summary>
    public Vector3 positionOffset = new Vector3(0f, 0f, 0f);

    private Vector3 positionElder;

    int jitterCounter;

    private float firstPersonTimer;
    private float specificAngle;


    [Space]
    [Header("呼吸速度")]
    public float speed = 0.08f;


    [Tooltip("呼吸抖动范围")]
    public Vector3 range = new Vector3(0.5f, 0.5f, 0.5f);

    private Vector3 velocityCamSmooth = Vector3.zero;
    float currentY = 2f;
    Vector3 frontOffset = Vector3.zero;
    float camSmoothDampTime = 0.1f;
    Vector3 velocityLookDir = Vector3.zero;

    private Vector3 nearClipDimensions = Vector3.zero;
    private float firstPersonDuration = 0.3f;

    /// <summary>
    /// Shared by FixedUpdate and LateUpdate, so each RealUpdate delta covers the real time since
    /// whichever of the two ran last.
    /// </summary>
    private float lastUpdateTime = 0;

    private float targetingTime = 0.2f;

    /// <summary>
    /// Rotation sensitivity for this frame: the stick setting scaled by 0.1, replaced by the mouse
    /// setting whenever the mouse moved.
    /// </summary>
    private float stickSensitivity;

    /// <summary>
    /// Caches the camera, measures its near-plane size for wall checks, then places the rig behind
    /// and above followXform, looking at it.
    /// </summary>
    public void InitCamera()
    {
        mainCamera = cameraXform.GetComponent<Camera>();

        CalculateViewFrustum(mainCamera, ref nearClipDimensions, ref viewFrustum);

        lookAt = followXform.position;
        lastLookAt = lookAt;


        // Example: with followXform at the origin facing +Z, distanceAway 3 and distanceUp 0.5,
        // the rig lands at (0, 0.5, -3).
        transform.position = lookAt - followXform.forward * distanceAway +
            Vector3.up * distanceUp;
         


        transform.LookAt(lookAt);
        cameraXform.LookAt(lookAt);

        currentY = lookAt.y;

        Debug.DrawLine(lookAt, transform.position, Color.cyan);


        // Measuring the offsets from where the rig actually stands makes the first frames start
        // from this placement rather than from the inspector values.
        UpdateCurrentOffset();
    }

    /// <summary>
    /// cameraXform, followXform, lookPlayerCamera and shootCamera must be assigned, and
    /// GameUI.instance must exist, because the lines below dereference them.
    /// </summary>
    void Start()
    {
        if (cameraXform == null)
        {
            Debug.LogError("Parent camera to empty GameObject.", this);
        }

        if (followXform == null)
        {
            Debug.LogError("followXform is empty GameObject.", this);
        }

        lookDir = followXform.forward;
        curLookDir = followXform.forward;

        // The look-at transform given to CameraPosition here is a new, empty GameObject created
        // for it.
        firstPersonCamPos = new CameraPosition();
        firstPersonCamPos.Init("First Person Camera", new Vector3(0f, 1f, -4f),
            new GameObject().transform, followXform);


        distanceUpFree = distanceUp;
        distanceAwayFree = distanceAway;
        // These seeded values are overwritten by the UpdateCurrentOffset call at the end of
        // InitCamera.
        savedRigToGoal = RigToGoalDirection;

        cineBrain = Camera.main.GetComponent<CinemachineBrain>();
        lookPlayerVirtualCamera = lookPlayerCamera.GetComponent<CinemachineVirtualCamera>();
        lookPlayerComposer = lookPlayerVirtualCamera.GetCinemachineComponent<CinemachineComposer>();

        shootVirtualCamera = shootCamera.GetComponent<CinemachineVirtualCamera>();

        aimCrossUI = GameUI.instance.aimCross;
        aimCrossUIbg = GameUI.instance.aimCrossBG;


        if (aimCrossUI)
        {
            aimController = aimCrossUI.GetComponent<aimCrossController>();
        }


        startTime = Time.time;

        player = ReInput.players.GetPlayer(0);




        // Placed last, after the Cinemachine references and the input player are cached.
        InitCamera();
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Closed-form exponential follow of a target moving linearly from y0 to yt. Example: if yt
    /// equals y0, it returns y0 + (x0 - y0)·e^(-k·t), a plain decay toward the target.
    /// </summary>
    private float SuperSmoothLerp(float x0, float y0, float yt, float t, float k)
    {
        float f = x0 - y0 + (yt - y0) / (k * t);
        return yt - (yt - y0) / (k * t) + f * Mathf.Exp(-k * t);
    }

    /// <summary>
    /// Previous smoothed height and previous target height, the history SmoothLerp needs between
    /// calls.
    /// </summary>
    private float lastPosY = 0;
    private float lastTargetPosY = 0;
    /// <summary>
    /// Eases pastPosition toward targetPosition and compensates for how far the target moved since
    /// the last call, so a steadily moving target is not trailed by a growing gap. Example with a
    /// still target: past 0, target 1, t = 0.5 gives 1 - e^-0.5 ≈ 0.39.
    /// </summary>
    private float SmoothLerp(float pastPosition, float pastTargetPosition, float targetPosition, float speed, float deltaTime)
    {
        float t = deltaTime * speed;
        // The tiny constant keeps the division finite when deltaTime or speed is zero.
        float v = (targetPosition - pastTargetPosition) / (t + 0.000001f);
        float f = pastPosition - pastTargetPosition + v;
        return targetPosition - v + f * Mathf.Exp(-t);
    }

    public Vector3 LookDir
    {
        get { return curLookDir; }
    }

    public Transform CameraXform
    {
        get { return cameraXform; }
    }

    private Vector3 lastPos;
    private Vector3 lastTargetPos;
    private Vector3 vel = Vector3.zero;

    /// <summary>
    /// True when vertical follow and pitch limits use smooth mode. The panning switch and the
    /// slide-block check clear it. For a CameraPanning value outside 0 to 2, it keeps the previous
    /// frame's value.
    /// </summary>
    private bool bNeedSmooth = true;

    [SerializeField] private float flyModeYSens = 2f;

    public CamStates CamState
    {
        get { return camState; }
    }

    /// <summary>
    /// Value that switchBehindTimer is reset to whenever right-stick input occurs while in Free.
    /// </summary>
    [SerializeField] private float switchBehideTimeout = 3f;
    private float switchBehindTimer = 3f;

    /// <summary>
    /// Radius used by PreDetectHitWall to probe toward the target when there is no input.
    /// </summary>
    [Header("球形预检测碰撞")]
    public float sphereHitRadius = 0.5f;

    public float dynamicSphereHitRadius = 0.5f;

    public float sphereHitLerpSpeed = 1f;

    public float backLerpSpeed = 0.5f;

    private float charactorFadeValue = 1f;

    private bool isOpaque = true;

    private void ResetCamera()
    {
    }


    /// <summary>
    /// Re-reads the orbit from the rig's actual position so that later easing continues from there.
    /// It also resets the vertical smoothing history, so height smoothing restarts without a jump.
    /// </summary>
    public void UpdateCurrentOffset()
    {
        currentY = lookAt.y;
        lastPosY = currentY;
        lastTargetPosY = currentY;

        Vector3 v = transform.position - lookAt;
        distanceUpFree = v.y;
        // Horizontal range is the length of v with its vertical part removed. Example: v = (3, 2,
        // 4) gives √(29 - 4) = 5, kept at least camMinDistFromChar.x.
        distanceAwayFree = Mathf.Max(camMinDistFromChar.x, Mathf.Sqrt(v.magnitude * v.magnitude - v.y * v.y));
        savedRigToGoal = RigToGoalDirection;
    }

    /// <summary>
    /// Builds an offset distanceUp above lookAt and distanceAway behind it along the current rig
    /// heading.
    /// </summary>
    private void LockToDefaultOffset()
    {
        positionOffset = Vector3.up * distanceUp - RigToGoalDirection * distanceAway;
    }

    /// <summary>
    /// Flat unit vector from the rig toward lookAt. If the rig is straight above or below lookAt,
    /// the flattened vector is too short to normalize and comes back as zero.
    /// </summary>
    public Vector3 RigToGoalDirection
    {
        get
        {
            Vector3 adjustedPos = lookAt - transform.position;
            adjustedPos = Vector3.Normalize(adjustedPos);
            // Removing y before normalizing again keeps the heading horizontal, so pitch never
            // changes yaw.
            adjustedPos.y = 0f;

            return adjustedPos.normalized;
        }
    }

    /// <summary>
    /// Fills near-plane corner points at indices 0 to 3 and corner edge directions at 4 to 7.
    /// frustum must hold at least eight entries. dimensions receives near-plane width, height and
    /// the distance from the bottom-left corner to the plane's centre.
    /// </summary>
    public void CalculateViewFrustum(Camera cam, ref Vector3 dimensions, ref Vector3[] frustum)
    {
        temp.Set(0f, 0f, cam.nearClipPlane);
        frustum[BOTTOM_LEFT_POINT] = cam.ViewportToWorldPoint(temp);
        temp.Set(0f, 1f, cam.nearClipPlane);
        frustum[TOP_LEFT_POINT] = cam.ViewportToWorldPoint(temp);
        temp.Set(1f, 0f, cam.nearClipPlane);
        frustum[BOTTOM_RIGHT_POINT] = cam.ViewportToWorldPoint(temp);
        temp.Set(1f, 1f, cam.nearClipPlane);
        frustum[TOP_RIGHT_POINT] = cam.ViewportToWorldPoint(temp);

        // CalculateFrustumPlanes returns left, right, bottom and top as planes 0 to 3. Crossing
        // two neighbouring normals gives the edge where those planes meet.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);

        frustum[BOTTOM_LEFT_VEC] = Vector3.Cross(planes[0].normal, planes[2].normal);
        frustum[TOP_LEFT_VEC] = Vector3.Cross(planes[3].normal, planes[0].normal);
        frustum[TOP_RIGHT_VEC] = Vector3.Cross(planes[1].normal, planes[3].normal);
        frustum[BOTTOM_RIGHT_VEC] = Vector3.Cross(planes[2].normal, planes[1].normal);

        // CompensateForWalls halves x and y of this result to size its box cross-section.
        dimensions.x = (frustum[BOTTOM_LEFT_POINT] - frustum[BOTTOM_RIGHT_POINT]).magnitude;
        dimensions.y = (frustum[BOTTOM_LEFT_POINT] - frustum[TOP_LEFT_POINT]).magnitude;
        temp.Set(0.5f, 0.5f, cam.nearClipPlane);
        dimensions.z = (frustum[BOTTOM_LEFT_POINT] - cam.ViewportToWorldPoint(temp)).magnitude;
    }

    /// <summary>
    /// Runs the rig at the physics rate as well. In that pass, CamFreeRotation only rebuilds the
    /// target and does not read rotation input.
    /// </summary>
    private void FixedUpdate()
    {
        RealUpdate(Time.realtimeSinceStartup - lastUpdateTime, true);
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    private void LateUpdate() {
        RealUpdate(Time.realtimeSinceStartup - lastUpdateTime, false);
        lastUpdateTime = Time.realtimeSinceStartup;
    }
    
    /// <summary>
    /// One camera step: gather input, set the follow distance, smooth the look-at height, choose a
    /// state, run the state's handler, then apply targetPosition after wall checks. deltaTime is
    /// real time, not scaled time.
    /// </summary>
    private void RealUpdate(float deltaTime, bool isFixedUpdate)
    {

        // Skips the step when scaled time is effectively zero, for example while timeScale is 0 or
        // when both callers run in the same instant.
        if (deltaTime * Time.timeScale < 0.00001f) return;

        // While frozen, the rig stays put until the player is detected on the ground. That
        // detection only re-enables following from the next call.
        if (bStopFollow)
        {
            if (Const.playerGlobalVariableAgent.PlayerStateDetect.IsGroundedDetect())
            {
                bStopFollow = false;
            }
            return;
        }

        // The camera freezes as soon as the health FSM reports a fall or a death.
        if (
            Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(strIsFall).Value ||
                Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(strIsDead).Value
            )
        {
            bStopFollow = true;
            return;
        }

        // 当角色接近摄像机，避免画面抖动
        lookAt -= transform.position;
        lookAt.y = 0;
        if (lookAt.sqrMagnitude < 0.1f)
        {
            transform.position = followXform.position + Vector3.up * distanceUp -
                                 followXform.forward * distanceAway;
        }

        #region 默认参数
        // Config sensitivities are scaled by 0.1 here. The mouse value replaces the stick value
        // below when the mouse moves.
        stickSensitivity = ConfigData.instance.rightStickValue * 0.1f;
        float mouseSensitivity = ConfigData.instance.mouseValue * 0.1f;

        // The horizontal stick is negated first, then flipped again when X inversion is on.
        var rightX = HardInputManager.instance.getAxis(strRightStickXAxis)*-1*(!LocalConfigData.instance.XReversion?1:-1);
        var rightY = HardInputManager.instance.getAxis(strRightStickYAxis) * (!LocalConfigData.instance.YReversion ? 1 : -1);

        var leftX = HardInputManager.instance.getAxis(strLeftStickXAxis);
        var leftY = HardInputManager.instance.getAxis(strLeftStickYAxis);

        float mouse_wheel = Input.GetAxis(strMouseScrollWheel);
        float wheelDis = mouse_wheel * mouseWheelSensitivity;
        var mouseX = Input.GetAxis(strMouseX) * (!LocalConfigData.instance.XReversion ? 1 : -1);
        var mouseY = Input.GetAxis(strMouseY) * (!LocalConfigData.instance.YReversion ? 1 : -1);

        var ltAxis = HardInputManager.instance.getAxis(strLeftTriggerAxis);
        var rtAxis = HardInputManager.instance.getAxis(strRightTriggerAxis);

        bool isBButton =  HardInputManager.instance.getKey(strBButton);
        bool isRightStickButton = HardInputManager.instance.getKey(strRightStickButton);

        // A scroll of 0.1 with sensitivity 3 gives rightY 0.3, which passes the 0.1 dead zone and
        // acts as pitch input.
        if (mouse_wheel != 0)
        {
            rightY = wheelDis;
        }

        bUsingMouse = false;

        if (Mathf.Abs(mouseX) > 0f)
        {
            stickSensitivity = mouseSensitivity;
            // Mouse deltas are scaled up by 10000 so they pass the stick dead zone. The mouse
            // branches of CamFreeRotation multiply by 0.0001 again.
            rightX = mouseX * 10000;
            bUsingMouse = true;
        }

        if (Mathf.Abs(mouseY) > 0f)
        {
            stickSensitivity = mouseSensitivity;
            rightY = mouseY * 10000;
            bUsingMouse = true;
        }

        // The left-trigger flag is cleared once the trigger drops below half.
        if (ltAxis < 0.5f)
        {
            leftTriggerDown = false;
        }

        // Without focus, all stick and mouse axes count as zero, and the wall check further down
        // is also skipped.
        if (isNotFocus) {
            rightX = 0;
            rightY = 0;
            leftX = 0;
            leftY = 0;
        }
        #endregion

        #region 最大最小范围
        // The distance follows the preset gradually. Only the default preset (0) keeps smooth
        // vertical follow and the tighter pitch range.
        switch (Const.playerGlobalVariableAgent.CameraPanning) {
            case 0:
                distanceAway = Mathf.Lerp(distanceAway, distanceAwayDefault, deltaTime * lerpSmooth);
                bNeedSmooth = true;
                break;
            case 1:
                distanceAway = Mathf.Lerp(distanceAway, distanceAwayFarther, deltaTime * lerpSmooth);
                bNeedSmooth = false;
                break;
            case 2:
                distanceAway = Mathf.Lerp(distanceAway, distanceAwayFarthest, deltaTime * lerpSmooth);

                bNeedSmooth = false;
                break;
        }
        #endregion

        // followXform must have a parent for this check. A grandparent tagged as an up-slide block
        // turns vertical smoothing off.
        if ((followXform.parent.parent != null) && followXform.parent.parent.CompareTag(strUpSlideBlockTag))
        {
            bNeedSmooth = false;
        }

        lookAt = followXform.position + lookAtOffset;
        lookAtSmoothY = lookAt;

        // When smoothing is off, the history is set to the raw height so that turning smoothing
        // back on starts without a jump.
        if (bNeedSmooth)
        {
            currentY = SmoothLerp(lastPosY, lastTargetPosY, lookAt.y, axisYLerp, deltaTime);
            lastPosY = currentY;
            lastTargetPosY = lookAt.y;

            lookAtSmoothY.y = currentY;
        }
        else
        {
            lastPosY = lookAt.y;
            lastTargetPosY = lookAt.y;
        }

        // The left stick counts as input at any non-zero value. The right stick and mouse must
        // pass rightStickThreshold.
        bool hasInput = false;
        bool hasLeftInput = false;
        bool hasRightInput = false;
        if (Mathf.Abs(rightX) > rightStickThreshold || Mathf.Abs(rightY) > rightStickThreshold)
        {
            hasRightInput = true;
        }
        if (Mathf.Abs(leftX) > 0f || Mathf.Abs(leftY) > 0f)
        {
            hasLeftInput = true;
        }

        if (hasLeftInput || hasRightInput)
        {
            hasInput = true;
        }

        // 因为视角变高会让主角变小，所以拉近焦距
        if (Mathf.Abs(rightY) > rightStickThreshold)
        {
            lookPlayerComposer.m_SoftZoneHeight = Mathf.Lerp(lookPlayerComposer.m_SoftZoneHeight, 0f, deltaTime * lerpSmooth);
        }
        else
        {
            lookPlayerComposer.m_SoftZoneHeight = Mathf.Lerp(lookPlayerComposer.m_SoftZoneHeight, 0.4f, deltaTime * lerpSmooth);
        }

        // During archery, offsets are re-measured every frame. PullBow is entered only once the
        // brain's active virtual camera is the shoot camera, and that is when the crosshair is
        // shown.
        if (PlayerConst.rIsArcheryState)
        {

            UpdateCurrentOffset();

            if (camState != CamStates.PullBow)
            {
                if ((CinemachineVirtualCamera) cineBrain.ActiveVirtualCamera == shootVirtualCamera)
                {

                    // 瞄准点UI启动
                    if (aimCrossUI && !aimCrossUI.activeSelf)
                    {
                        aimCrossUIbg.SetActive(true);
                        aimCrossUI.SetActive(true);
                        if (aimController != null)
                        {
                            aimController.unlockTarget();
                        }
                    }
                    camState = CamStates.PullBow;
                }
            }
            
        }
        else
        {
            // Leaving archery while in PullBow hides the crosshair and returns to Free.
            if (camState == CamStates.PullBow)
            {
                if (aimCrossUI && aimCrossUI.activeSelf)
                {
                    aimCrossUIbg.SetActive(false);
                    aimCrossUI.SetActive(false);
                }

                camState = CamStates.Free;
            }
            else
            {
                // Pressing the right stick enters Target, heading for the closest enemy when there
                // is one, otherwise for the character's facing. Each press restarts
                // targetingElapse.
                if (isRightStickButton)
                {
                    targetingElapse = 0;
                    currentForward = followXform.forward;
                    camState = CamStates.Target;

                    if (Const.playerGlobalVariableAgent.ClosedEnemy != null)
                    {
                        currentForward = Const.playerGlobalVariableAgent.ClosedEnemy.transform.position - followXform.position;
                    }
                }
                else if (camState != CamStates.FirstPerson)
                {
                    // Right input in any state other than Free or FirstPerson drops back to Free
                    // and clears the saved heading.
                    if (camState != CamStates.Free &&
                        (Mathf.Abs(rightY) > rightStickThreshold || Mathf.Abs(rightX) > rightStickThreshold))
                    {
                        if (aimCrossUI && aimCrossUI.activeSelf)
                        {
                            aimCrossUIbg.SetActive(false);
                            aimCrossUI.SetActive(false);
                        }

                        camState = CamStates.Free;
                        savedRigToGoal = Vector3.zero;
                    }
                    else if (hasRightInput || camState == CamStates.PullBow && rtAxis <= 0.5f)
                    {
                        switchBehindTimer = switchBehideTimeout;

                        if (aimCrossUI && aimCrossUI.activeSelf)
                        {
                            aimCrossUIbg.SetActive(false);
                            aimCrossUI.SetActive(false);
                        }

                        camState = CamStates.Free;
                    }
                }
            }

        }


        switch (camState)
        {
            // Without right input, the live offsets ease back to the defaults along the current
            // heading.
            case CamStates.Behind:

                if (!hasRightInput)
                {


                    distanceAwayFree = Mathf.Lerp(distanceAwayFree, distanceAway, deltaTime * lerpSmooth);
                    distanceUpFree = Mathf.Lerp(distanceUpFree, distanceUp, deltaTime * lerpSmooth);

                    targetPosition = lookAt + Vector3.up * distanceUpFree -
                                     RigToGoalDirection * distanceAwayFree;
                }

                curLookDir = RigToGoalDirection;
                savedRigToGoal = RigToGoalDirection;
                break;

            // Keeps turning the rig toward the character's facing rotated by the angle given to
            // LockCamera.
            case CamStates.Lock:
                rotateToSpecificAngle(followXform.forward, specificAngle, deltaTime);

                break;
            // Returns to Free once both height and range are within 0.1 of the defaults.
            case CamStates.QuitingFirstPerson:
                distanceUpFree = Mathf.Lerp(distanceUpFree, distanceUp, deltaTime * lerpSmooth);
                distanceAwayFree = Mathf.Lerp(distanceAwayFree, distanceAway, deltaTime * lerpSmooth);

                targetPosition = randomPosition + lookAtSmoothY + Vector3.up * distanceUpFree -
                                 RigToGoalDirection * distanceAwayFree;

                //当前距离事先位置距离
                if (Mathf.Abs(distanceUp - distanceUpFree) < 0.1f && Mathf.Abs(distanceAway - distanceAwayFree) < 0.1f)
                {
                    camState = CamStates.Free;
                }
                break;

            // Eases height and range toward positionOffset's y and z.
            case CamStates.FirstPerson:
                distanceUpFree = Mathf.Lerp(distanceUpFree, positionOffset.y, deltaTime * lerpSmooth);
                distanceAwayFree = Mathf.Lerp(distanceAwayFree, positionOffset.z, deltaTime * lerpSmooth);

                targetPosition = randomPosition + lookAtSmoothY + Vector3.up * distanceUpFree -
                                 RigToGoalDirection * distanceAwayFree;

                break;

            case CamStates.PullBow:
                
                Vector3 viewPos;
                Transform mainCamTransform = mainCamera.transform;
                // Casts along the camera's view up to 200 units. At most 30 hits are kept, the
                // size of raycastHits.
                int raycastCount = Physics.RaycastNonAlloc(mainCamTransform.position, mainCamTransform.forward, raycastHits, 200, aimLayerMask);
                // Starts above any possible screen distance, so the first hit that passes the
                // tests is taken.
                float mimDis = 100f;
                closestSword = null;

                if (raycastCount > 0)
                {
                    
                    for (int i = 0; i < raycastCount; i++)
                    {
                        RaycastHit t = raycastHits[i];

                        viewPos = mainCamera.WorldToViewportPoint(t.transform.position);
                        viewPos.Set(viewPos.x,viewPos.y,0);
                        float curDis = Vector3.Distance(viewPos,screenCenterPoint);

                        // A hit qualifies only if it is closer to the screen centre (in viewport
                        // units, depth ignored) and a line from the camera first strikes a
                        // collider tagged as a sword collider, so targets behind other geometry
                        // are skipped.
                        if (curDis < mimDis &&
                            Physics.Linecast(mainCamera.transform.position, t.transform.position, out hit,
                                shootAllCollidersMask, QueryTriggerInteraction.Ignore) &&
                            hit.collider.gameObject.CompareTag(strSwordCollider))
                        {
                            mimDis = curDis;
                            closestSword = t.transform;

                            if (aimController != null)
                            {
                                aimController.lockTarget();
                            }
                        }
                    }

                }
                else
                {
                    // When nothing was hit, aim assist lets go entirely.
                    if (aimController != null)
                    {
                        aimController.unlockTarget();
                    }

                    aimTarget = null;

                    lastSnappedSword = null;
                }

                if (closestSword != null)
                {
                    // A new target, or more than 2 seconds since the last centring, allows the
                    // camera to steer again.
                    if ((lastSnappedSword != closestSword.gameObject) || (snapElapse > 2f))
                    {
                        closestSwordIsSnapped = false;
                    }

                    viewPos = mainCamera.WorldToViewportPoint(closestSword.position);
                    viewPos.Set(viewPos.x,viewPos.y,0);
                    float curDis = Vector3.Distance(viewPos, screenCenterPoint);

                    // 箭靶中心点离屏幕中心距离小于一定值，则认为射击可以被过早
                    if (curDis < 0.001f)
                    {
                        // Once the target is centred, steering stops for this target and the timer
                        // restarts.
                        snapElapse = 0f;
                        closestSwordIsSnapped = true;
                        lastSnappedSword = closestSword.gameObject;

                    }
                    else
                    {
                        snapElapse += deltaTime;
                    }

                    // After centring, drifting beyond 0.005 viewport units releases the aim
                    // target.
                    if (closestSwordIsSnapped && curDis > 0.005f)
                    {
                        if (aimController != null)
                        {
                            aimController.unlockTarget();
                        }

                        aimTarget = null;
                    }

                    // Steers toward a point on the far side of the character from the target, at
                    // the current camera distance, so the view line passes over the character
                    // toward the target.
                    if (!closestSwordIsSnapped)
                    {

                        Vector3 lockedPosition = transform.position;
                        lockedPosition = closestSword.position;
                        float dis = Vector3.Distance(transform.position, followXform.position);
                        Vector3 pos = (followXform.position - lockedPosition).normalized * dis +
                                      followXform.position;

                        targetPosition = Vector3.Lerp(transform.position, pos, deltaTime * lerpSmooth);

                        aimTarget = closestSword.gameObject;
                    }
                }


                // Stick input still orbits the rig while aiming. With no input, the hold timers
                // reset so acceleration starts over.
                if (hasInput)
                {
                    CamFreeRotation(deltaTime, rightX, rightY, hasInput, hasLeftInput, isFixedUpdate);
                }
                else
                {
                    rotationYElapse = 0;
                    rotationXElapse = 0;
                }

                break;

            case CamStates.Target:

                // A boss lock pins the rig to a fixed position. Otherwise the rig turns toward the
                // closest boss, or toward the heading chosen on entry.
                if (isFinalBossLock)
                {
                    targetPosition = lockBossPosition;
                }
                else
                {
                    if (Const.playerGlobalVariableAgent.ClosedBoss != null)
                    {
                        currentForward = Const.playerGlobalVariableAgent.ClosedBoss.transform.position - followXform.position;
                    }

                    targetingElapse += deltaTime;

                    float targetAngle = rotateToSpecificAngle(currentForward, 0, deltaTime);
                }
               


                break;
            case CamStates.LockEnemy:
                break;
            case CamStates.Free:
               
                if (isFinalBossLock)
                {
                    targetPosition = lockBossPosition;

                }
                else
                {
                    CamFreeRotation(deltaTime, rightX, rightY, hasInput, hasLeftInput, isFixedUpdate);
                }

                break;
            // Holds the rig at its fixed offset and switches to Free once the main camera has
            // caught up.
            case CamStates.BackwardTracking:
                CameraArriveFreePoint();
                targetPosition = lookAtSmoothY + positionOffset;
                break;
        }

        // isHitingWall keeps its previous value while focus is lost.
        if (!isNotFocus)
        {
            isHitingWall = CompensateForWalls(lookAt, ref targetPosition);
        }

        // After a wall hit, the rig snaps to the pulled-in point and the offsets are re-measured
        // so the orbit continues from there.
        if (isHitingWall)
        {
            transform.position = targetPosition;
            UpdateCurrentOffset();
        }
        else if (hasInput == false)
        {
            // Target and PullBow place the rig directly, with no sphere probe.
            if (camState == CamStates.Target || camState == CamStates.PullBow)
            {
                transform.position = targetPosition;
                UpdateCurrentOffset();
            }
            else
            {
                Vector3 hitWallTargetPosition = targetPosition;

                bool isHit = PreDetectHitWall(sphereHitRadius, lookAt, ref hitWallTargetPosition);

                // The rig is eased toward the probe point only when it is closer to the character
                // than the planned target. Otherwise the target is used as is.
                if (isHit && Vector3.Distance(hitWallTargetPosition, lookAt) < Vector3.Distance(targetPosition, lookAt))
                {
                    transform.position = Vector3.Lerp(transform.position, hitWallTargetPosition, deltaTime * sphereHitLerpSpeed);
                    
                    UpdateCurrentOffset();
                }
                else
                {
                    transform.position = targetPosition;
                }
            }
        }
        else
        {
            transform.position = targetPosition;
        }

        lastLookAt = lookAt;
    }

    /// <summary>
    /// 自由旋转
    /// </summary>
    private void CamFreeRotation(float deltaTime,float rightX, float rightY, bool hasInput, bool hasLeftInput, bool isFixedUpdate)
    {
        // Only the rendering pass reads input. The fixed pass rebuilds the target from the saved
        // heading and offsets so that both passes agree. Pitch input changes height, not angle,
        // and yaw input rotates the rig around lookAt.
        if (isFixedUpdate)
        {
            targetPosition = randomPosition + lookAtSmoothY + Vector3.up * distanceUpFree -
                             savedRigToGoal * distanceAwayFree;
            return;
        }
        // Uses the scaled frame time here instead of the real-time delta passed in.
        deltaTime = Time.deltaTime;


        //随动速度
        float speedRate = 1f;
        // Rotation runs at 60% speed while pulling the bow.
        if (camState == CamStates.PullBow)
        {
            speedRate = 0.6f;
        }

        // Read before the timers are advanced, so it reflects the hold time up to the previous
        // frame.
        float stickValue = Mathf.Max(rotationYElapse, rotationXElapse);
        float length = Mathf.Sqrt(rightY * rightY + rightX * rightX);
        if (Mathf.Abs(rightY) > rightStickThreshold)
        {
            rotationYElapse += deltaTime;
        }

        if (length < rightStickThreshold)
        {
            rotationYElapse = 0;
        }


        // In smooth mode, height stays within [camMinDistFromChar.y,
        // distanceUp·distanceUpMultiplier], which is [-0.5, 3] with the defaults. Otherwise it
        // stays within ±distanceAway.
        if (Mathf.Abs(rightY) > rightStickThreshold)
        {
            //pitch
            if (bUsingMouse)
            {
                // Mouse input changes height directly. Its ×0.0001 cancels the ×10000 applied in
                // RealUpdate.
                if (bNeedSmooth)
                {
                    distanceUpFree = Mathf.Clamp(distanceUpFree + -1 * rightY * 0.0001f * stickSensitivity * speedRate,
                    camMinDistFromChar.y, distanceUp * distanceUpMultiplier);
                }
                else
                {
                    distanceUpFree = Mathf.Clamp(distanceUpFree + -1 * rightY * 0.0001f * stickSensitivity * speedRate * flyModeYSens,
                    -distanceAway, distanceAway);
                }

            }
            else
            {
                // The stick eases toward the clamped height at a rate scaled by hold time, stick
                // deflection and sensitivity, so small or brief pushes move slowly.
                if (bNeedSmooth)
                {
                    distanceUpFree = Mathf.Lerp(distanceUpFree, Mathf.Clamp(distanceUpFree + -1 * rightY * stickSensitivity * speedRate,
                        camMinDistFromChar.y, distanceUp * distanceUpMultiplier),
                        deltaTime * lerpSmooth * freeRotationCurve.Evaluate(stickValue) * stickValueCurve.Evaluate(length) * Mathf.Abs(rightY) * stickSensitivity);
                }
                else
                {
                    distanceUpFree = Mathf.Lerp(distanceUpFree, Mathf.Clamp(distanceUpFree + -1 * rightY * stickSensitivity * speedRate * flyModeYSens,
                        -distanceAway, distanceAway),
                        deltaTime * lerpSmooth * freeRotationCurve.Evaluate(stickValue) * stickValueCurve.Evaluate(length) * Mathf.Abs(rightY) * stickSensitivity);
                }

            }
            
        }

        // Higher or lower positions bring the camera closer. Range eases toward a value that runs
        // from distanceAway·multiplier at height 0 to camMinDistFromChar.x at the height limit.
        // Example with defaults: height 1.5 of 3 gives 4.5 + (1 - 4.5)·0.5 = 2.75.
        if (hasInput)
        {
            Vector3 nowSpace = transform.position - lastLookAt;
            nowSpace.y = 0;

            if (bNeedSmooth)
            {
                if (distanceUpFree > 0)
                {
                    float val = Mathf.InverseLerp(0, distanceUp * distanceUpMultiplier, distanceUpFree);
                    float tempVal = Mathf.Lerp(distanceAway * distanceAwayMultipler, camMinDistFromChar.x, val);
                    distanceAwayFree = Mathf.Lerp(distanceAwayFree, tempVal, deltaTime * backLerpSpeed);
                }
                else
                {
                    float val = Mathf.InverseLerp(0, camMinDistFromChar.y, distanceUpFree);
                    float tempVal = Mathf.Lerp(distanceAway * distanceAwayMultipler, camMinDistFromChar.x, val);
                    distanceAwayFree = Mathf.Lerp(distanceAwayFree, tempVal, deltaTime * backLerpSpeed);
                }
            }
            else
            {
                // In the unsmoothed mode, ±distanceAway is used as the height limit in both
                // directions.
                if (distanceUpFree > 0)
                {
                    float val = Mathf.InverseLerp(0, distanceAway, distanceUpFree);
                    float tempVal = Mathf.Lerp(distanceAway * distanceAwayMultipler, camMinDistFromChar.x, val);
                    distanceAwayFree = Mathf.Lerp(distanceAwayFree, tempVal, deltaTime * backLerpSpeed);
                }
                else
                {
                    float val = Mathf.InverseLerp(0, -distanceAway, distanceUpFree);
                    float tempVal = Mathf.Lerp(distanceAway * distanceAwayMultipler, camMinDistFromChar.x, val);
                    distanceAwayFree = Mathf.Lerp(distanceAwayFree, tempVal, deltaTime * backLerpSpeed);
                }
            }
        }

        /**
         * rot是一个反射往往的过程，当换方向的时候，需要把结果强行归0，这样才能够反转
         */
        // yaw
        if (Mathf.Abs(rightX) > rightStickThreshold)
        {
            rotationXElapse += deltaTime;
            // Because rightXremain is the negated sign, stick yaw below turns by an amount
            // proportional to -rightX.
            rightXremain = -1 * Mathf.Sign(rightX);
        }

        if (length < rightStickThreshold)
        {
            rotationXElapse = 0;
            rightXremain = 0;
        }


        Vector3 v = transform.position - lastLookAt;
        float tempUpDis = v.y;
        float tempAwayDis = Mathf.Sqrt(v.magnitude * v.magnitude - v.y * v.y);

        if (Mathf.Abs(rightX) > rightStickThreshold)
        {
            // Applying the character's movement before rotating keeps the orbit centred on the
            // current lookAt.
            transform.position += lookAt - lastLookAt;
            float rotValue = 0;
            if (bUsingMouse)
            {
                // Mouse yaw is not multiplied by deltaTime: each mouse delta maps to a fixed
                // angle.
                rotValue = -1 * rightX * stickSensitivity * speedRate * freeRotationDegreePerSecond * 0.0001f;

            }
            else
            {
                // Stick yaw is measured in degrees per second: deflection × sensitivity × speed ×
                // deltaTime × 100, shaped by the hold-time and deflection curves.
                rotValue = Mathf.Abs(rightX) * stickSensitivity * speedRate * freeRotationDegreePerSecond * deltaTime * 100 *
                           rightXremain * freeRotationCurve.Evaluate(stickValue) * stickValueCurve.Evaluate(length);

            }
            transform.RotateAround(lookAt, Vector3.up, rotValue);
        }
        else
        {
            transform.position += lookAt - lastLookAt;
        }
        // The heading is re-read after rotation, so targetPosition follows the new yaw.
        savedRigToGoal = RigToGoalDirection;

        targetPosition = randomPosition + lookAtSmoothY + Vector3.up * distanceUpFree -
                         savedRigToGoal * distanceAwayFree;

        //计算摄像机朝向方向
        curLookDir = RigToGoalDirection;
    }

    /// <summary>
    /// Enters Lock. Each frame afterwards, the rig turns toward the follow target's facing rotated
    /// by angle degrees about the vertical.
    /// </summary>
    public void LockCamera(float angle)
    {
        camState = CamStates.Lock;
        specificAngle = angle;
    }

    /// <summary>
    /// 旋转到特定的朝向
    /// </summary>
    private float rotateToSpecificAngle(Vector3 forward, float targetAngle, float deltaTime)
    {
        // Moves the rig with the character, then turns it at most about 4 degrees per call toward
        // forward rotated by targetAngle. It also eases the offsets to their defaults and returns
        // the remaining angle before the turn.
        transform.position += lookAt - lastLookAt;
        
        Vector3 tempForward = forward;
        tempForward.y = 0;
        Vector3 targetDir = Quaternion.Euler(0, targetAngle, 0) * tempForward;
        float current = Vector3.Angle(targetDir, RigToGoalDirection);
        // Example: a 30° gap is clamped to 4, and with deltaTime 0.02 and lerpSmooth 0.1 it
        // becomes 4 × (1 - 0.002) ≈ 3.99° this call.
        float outputValue = Mathf.Clamp(current, 0, 4f);
        outputValue = Mathf.Lerp(outputValue, 0f, deltaTime * lerpSmooth);
        // The sign of the cross product's y makes the rig turn the shorter way around.
        outputValue *= Mathf.Sign(Vector3.Cross(RigToGoalDirection, targetDir).y);

        transform.RotateAround(lookAt, Vector3.up, outputValue);

        Vector3 tempOffset = new Vector3(positionOffset.x, 0, positionOffset.z);

        float dis = distanceAway;
        float upDis = distanceUp;
        distanceAwayFree = Mathf.Lerp(distanceAwayFree,dis,deltaTime*lerpSmooth);
        distanceUpFree = Mathf.Lerp(distanceUpFree, upDis, deltaTime * lerpSmooth);

        targetPosition = randomPosition + lookAtSmoothY + Vector3.up * distanceUpFree -
                         RigToGoalDirection * distanceAwayFree;

        curLookDir = RigToGoalDirection;
        savedRigToGoal = RigToGoalDirection;

        // The returned angle is the gap before this call's rotation.
        return current;
    }

    /// <summary>
    /// Four near-plane corners and four edge directions, filled by CalculateViewFrustum.
    /// </summary>
    private Vector3[] viewFrustum = new Vector3[8];
    private Vector3 temp = new Vector3();
    /// <summary>
    /// Reusable buffer for the PullBow raycast, limiting it to 30 hits.
    /// </summary>
    private RaycastHit[] raycastHits = new RaycastHit[30];

    /// <summary>
    /// Viewport centre with z at 0, compared against viewport points whose z was cleared.
    /// </summary>
    private Vector3 screenCenterPoint = new Vector3(0.5f, 0.5f, 0);

    RaycastHit hit = new RaycastHit();



    private string strSwordCollider = "SwordCollider";

    private string strIsFall = "IsFall";

    private string strIsDead = "IsDead";


    /// <summary>
    /// 预检测发生碰撞之后，在前一帧已经移动到碰撞位置
    /// </summary>
    /// <param name="radius"></param>
    /// <param name="fromObject"></param>
    /// <param name="toTarget"></param>
    /// <returns></returns>
    private bool PreDetectHitWall(float radius, Vector3 fromObject, ref Vector3 toTarget)
    {
        // Casts a sphere from fromObject toward toTarget. On a hit, toTarget is moved back along
        // the same line to the depth of the hit point, and true is returned.
        bool isReposition = false;
        Vector3 nextNormolTargetDir = toTarget - fromObject;
        float targetDis = Vector3.Distance(fromObject, toTarget);
        if (Physics.SphereCast(fromObject, radius, nextNormolTargetDir, out wallHit, targetDis,
            collitionLayerMask, QueryTriggerInteraction.Ignore))
        {
            // Projecting onto the cast line keeps the new point on the original direction.
            // Example: from the origin toward (0, 0, -4), a hit at (0.3, 0, -2.5) gives (0, 0,
            // -2.5).
            toTarget = fromObject + Vector3.Project(wallHit.point - fromObject, nextNormolTargetDir);
            Debug.DrawLine(fromObject, toTarget,Color.cyan);

            isReposition = true;
        }
        else
        {
            isReposition = false;
        }
        return isReposition;
    }


    /// <summary>
    /// Shared result buffer for PreDetectHitWall and CompensateForWalls.
    /// </summary>
    private RaycastHit wallHit = new RaycastHit();

    private RaycastHit cWHit = new RaycastHit();

    /// <summary>
    /// First checks a box spanning the segment from fromObject to toTarget, with the near plane's
    /// width and height. Only if that box overlaps something does it cast a thinner box along the
    /// segment and move toTarget to the projected hit. It returns true only when that cast hits.
    /// </summary>
    private bool CompensateForWalls(Vector3 fromObject, ref Vector3 toTarget)
    {
        bool compensated = false;


        // Centre of the segment. The box's half-depth covers half the segment, so the box spans it
        // end to end.
        Vector3 cameraToCharactor = (fromObject + toTarget) / 2;

        Vector3 halfExt = nearClipDimensions / 2;


        Vector3 differenceBetween = fromObject - toTarget;
        halfExt.z = differenceBetween.magnitude / 2;

        // The rig's rotation is borrowed to orient the box and restored before returning, so the
        // caller sees no change.
        Quaternion currentRotation = transform.rotation;


        transform.LookAt(lookAt);
        Quaternion rotationCache = transform.rotation;
        rotationCache *= Quaternion.Euler(0, 180, 0);
        debugCubeCenter1 = cameraToCharactor;
        debugCubeSize1 = halfExt;


        if (Physics.CheckBox(cameraToCharactor, halfExt, rotationCache, collitionLayerMask, QueryTriggerInteraction.Ignore))
        {
            // The swept box keeps the near-plane cross-section with a fixed half-depth of 0.3.
            halfExt = nearClipDimensions / 2;
            halfExt.z = 0.3f;

            Vector3 nextNormlTargetDir = toTarget - fromObject;

            float hitObjectDis = nextNormlTargetDir.magnitude;

            if (Physics.BoxCast(fromObject, halfExt, nextNormlTargetDir, out wallHit, rotationCache, hitObjectDis,
                collitionLayerMask, QueryTriggerInteraction.Ignore))
            {
                Vector3 p = Vector3.Project(wallHit.point - fromObject, nextNormlTargetDir);

                toTarget = p + fromObject;

                compensated = true;

            }
        }

        transform.rotation = currentRotation;

        return compensated;
    }
    
    /// <summary>
    /// Puts the rig back behind the character at the default height and range and resets the
    /// look-at history. This way, the next frame sees no character movement and no height easing.
    /// camState is left unchanged.
    /// </summary>
    public void CameraBackToFree()
    {
        distanceUpFree = distanceUp;
        distanceAwayFree = distanceAway;
        
        // fix camera angle wrong after vehicle on.
        transform.position = followXform.position + Vector3.up * distanceUp -
                             followXform.forward * distanceAway;
        var position = followXform.position;
        lookAt = position;
        lastLookAt = position;
        savedRigToGoal = RigToGoalDirection;
            
        currentY = lookAt.y;
        lastPosY = currentY;

        lastTargetPosY = currentY;
    }

    private void CameraArriveFreePoint()
    {
        Transform cTransform = Camera.main.transform;

        // The rig's own position is the point being reached. Within 0.01 units, the offsets are
        // re-measured and free orbiting resumes.
        if (Vector3.Distance(cTransform.position, transform.position) < 0.01f)
        {
            UpdateCurrentOffset();
            savedRigToGoal = RigToGoalDirection;
            
            camState = CamStates.Free;
        }
    }

    #region extendProperty
    
    private float startTime;

    /// <summary>
    /// Set when the player falls or dies. It makes RealUpdate return early until the player is
    /// grounded again.
    /// </summary>
    private bool bStopFollow;

    /// <summary>
    /// When set, Free and Target place the rig at lockBossPosition instead of orbiting.
    /// </summary>
    [SerializeField]
    public bool isFinalBossLock;

    public Vector3 lockBossPosition;

    private bool bUsingMouse = false;

    private Rewired.Player player;
    private Controller controller;

    public GameObject aimCrossUI;
    public GameObject aimCrossUIbg;

    private aimCrossController aimController;

    public LayerMask aimLayerMask;

    /// <summary>
    /// Sword target the PullBow logic is steering toward, or null when aim assist has let go.
    /// </summary>
    public GameObject aimTarget;

    private Transform closestSword;

    /// <summary>
    /// Whether the current target has been centred. It is cleared when the target changes or more
    /// than 2 seconds pass without re-centring.
    /// </summary>
    private bool closestSwordIsSnapped;

    private GameObject lastSnappedSword;

    private float snapElapse;

    #endregion extendProperty

    [Space]
    public GameObject lookPlayerCamera;
    public GameObject shootCamera;
    /// <summary>
    /// Composer of the look-at-player virtual camera. Its soft-zone height is eased toward 0 during
    /// vertical input and back toward 0.4 otherwise.
    /// </summary>
    private CinemachineComposer lookPlayerComposer;
    private CinemachineBrain cineBrain;
    private CinemachineVirtualCamera shootVirtualCamera;
    private CinemachineVirtualCamera lookPlayerVirtualCamera;

    #region wireframe camera


    private Camera mainCamera;

    // 换双目视野
    private bool isNotFocus;

    // 上一次左扳机状态
    private bool leftTriggerDown;

    // 摄像机朝向正前方用的时间
    private float targetingElapse;

    #endregion

    #region 获取六个平面用作摄像机视锥剔除

    /// <summary>
    /// Index layout of viewFrustum: the four corner points come first, then the four matching edge
    /// directions.
    /// </summary>
    private const int FRUSTUM_SIZE = 8;
    private const int BOTTOM_LEFT_POINT = 0;
    private const int TOP_LEFT_POINT = 1;
    private const int TOP_RIGHT_POINT = 2;
    private const int BOTTOM_RIGHT_POINT = 3;
    private const int BOTTOM_LEFT_VEC = 4;
    private const int TOP_LEFT_VEC = 5;
    private const int TOP_RIGHT_VEC = 6;
    private const int BOTTOM_RIGHT_VEC = 7;

    private Plane[] planes;
    public LayerMask shootAllCollidersMask;

    #endregion
    #region debug

    private Vector3 debugCubeCenter1;
    private Vector3 debugCubeSize1;

    #endregion

}

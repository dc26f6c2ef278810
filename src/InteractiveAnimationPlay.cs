/*
 * Moves the player into pose for an interaction, then animates the object's pressed part.
 * InteractiveAnimationInit stores a target pose, an interaction type and the object. Each Update
 * runs the branch for that type and the object's sub-type or status. That branch starts a
 * TransitionMatching once its animator transition is active, steps it every frame, and finally
 * snaps the player to the target pose. Several branches also compute a short path for the object's
 * child "Press"; InteractiveMove, or the LightEnergy check in Update, starts that movement. Its
 * arrival clears rInteracting and calls PlayerConst.InteractiveObject.act(this). Start must build
 * the matchers before Update runs.
 */
using UnityEngine;
using System;

public class InteractiveAnimationPlay : MonoBehaviour
{
    [HideInInspector]
    public Action doOnAnimationEnd;             //动画结束委托

    /// <summary>
    /// Pose the player is matched to and then snapped to; set by InteractiveAnimationInit, and
    /// recomputed every frame by the RunOnce branch.
    /// </summary>
    private Vector3 targetPosition;
    private Quaternion targetRotation;

    /// <summary>
    /// Selects which branch Update runs; a branch that sets it to None stops further per-frame
    /// matching for this interaction.
    /// </summary>
    private InteractiveType type;

    private GameObject interactiveObject;

    /// <summary>
    /// Press movement rate in world units per second; it starts at 1 and stays at 0.06 once a
    /// LightEnergy match has set it, since nothing resets it.
    /// </summary>
    private float speed = 1.0f;                        //移动速度

    /// <summary>
    /// Time.time when the Press movement began; multiplied into speed it gives the distance
    /// covered.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Distance from startPosition to endPosition, used as the divisor for the covered fraction.
    /// </summary>
    private float journeyLength;

    /// <summary>
    /// Ends of the Press path, captured when a matching branch finishes.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 endPosition;

    /// <summary>
    /// Length of the Press path: 0.09 by default, and set to 0.09 again by LightEnergy.
    /// </summary>
    private float DeltaHeight = 0.09f;

    /// <summary>
    /// True while a matcher is being stepped. It keeps startMatching from being called again on
    /// later frames of the same transition, and its change from false to true marks the first such
    /// frame.
    /// </summary>
    private bool transformAdjust;

    /// <summary>
    /// True while Press is being moved along its path in Update.
    /// </summary>
    private bool interactiveMoving;

    //移动到墙壁上箱子竖向开关下方待按动匹配
    private AnimatorUtils.TransitionMatching mNormalToWallChestVerticalDown;
    //移动到墙壁上箱子竖向开关上方待按动匹配
    private AnimatorUtils.TransitionMatching mNormalToWallChestVerticalUp;
    //移动到光能源动画匹配
    private AnimatorUtils.TransitionMatching mNormalToLightEnergy;
    //移动到电池拔出动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBatterySlotOut;
    //移动到电池插入动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBatterySlotIn;
    //移动到开启宝箱动画匹配
    private AnimatorUtils.TransitionMatching mNormalToTreasureBox;
    //移动到开启风叶下降开关动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBigFanSwitchDwon;
    //移动到开启风叶升起开关动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBigFanSwitchUp;
    //移动到开启风叶顺时针动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBigFanClockwise;
    //移动到开启风叶逆时针动画匹配
    private AnimatorUtils.TransitionMatching mNormalToBigFanCounterClockwise;
    //移动到开启瞬间按下开关动画匹配
    private AnimatorUtils.TransitionMatching mNormalToInstantPress;
    //移动到开启组合机关动画匹配
    private AnimatorUtils.TransitionMatching mNormalToCompound;
   
	// Use this for initialization
	void Start ()
    {
        // Each matcher binds the player's Animator to one transition label. The two wall-chest
        // ones start from "normal" and the rest from AnyState, although every field name uses the
        // mNormalTo prefix.
        mNormalToWallChestVerticalDown = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "normal -> WallChestVerticalDown");
        mNormalToWallChestVerticalUp = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "normal -> WallChestVerticalUp");

        mNormalToLightEnergy = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> LightEnergy");
        mNormalToBatterySlotOut = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BatterySlotOut");
        mNormalToBatterySlotIn = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BatterySlotIn");
        mNormalToTreasureBox = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> OpenTreasureBox");
        mNormalToBigFanSwitchDwon = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BigFanSwitchDwon");
        mNormalToBigFanSwitchUp = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BigFanSwitchUp");
        mNormalToBigFanClockwise = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BigFanClockwise");
        mNormalToBigFanCounterClockwise = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> BigFanCounterClockwise");
        mNormalToInstantPress = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> InstantPress");
        mNormalToCompound = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, "AnyState -> CompoundBegin");
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Only TwoWaySwitch and DelayedButton have handling; any other type, None included, goes
        // straight to the Press movement check.
        switch(type)
        {
            case InteractiveType.TwoWaySwitch:
                TwoWaySwitchPlay();
                break;

            case InteractiveType.DelayedButton:
                DelayedButtonPlay();
                //光源单能量
                if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.LightEnergy)
                {
                    AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
                    if(stateInfo.IsName("LightEnergy"))
                    {
                        if(Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.4f)
                        {
                            startTime = Time.time;

                            interactiveMoving = true;

                            // Clearing type also stops DelayedButtonPlay, so a LightEnergy match
                            // still under way is not stepped again.
                            type = InteractiveType.None;
                        }
                    }
                }

                break;
        }

        //移动
        if(interactiveMoving == true)
        {
            // fracJourney is the covered fraction of the press; with speed 0.06 and a length of
            // 0.09 it reaches the end after about 1.5 s.
            float distCovered = (Time.time - startTime) * speed;
            // fracJourney is not clamped, but Vector3.Lerp clamps t to 0..1, so Press stops at
            // endPosition once the fraction passes 1.
            float fracJourney = distCovered / journeyLength;

            // Find with a plain name searches only direct children, so interactiveObject needs a
            // direct child named Press or this line throws.
            interactiveObject.transform.Find("Press").position = Vector3.Lerp(startPosition, endPosition, fracJourney);
            // The 0.001 tolerance absorbs float error; the position is then set exactly and the
            // movement ends.
            if (Vector3.Distance(interactiveObject.transform.Find("Press").position, endPosition) < 0.001f)
            {
                interactiveObject.transform.Find("Press").position = endPosition;
                interactiveMoving = false;

                //交互结束、动画移动回合
                PlayerConst.rInteracting = false;
                // Completion is reported through PlayerConst.InteractiveObject, not through the
                // interactiveObject field that AnimationEnd uses.
                PlayerConst.InteractiveObject.act(this);
            }
        }
    }

    /// <summary>
    /// 交互动画启动函数
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <param name="targetRotation"></param>
    /// <param name="type"></param>
    /// <param name="interactiveObject"></param>
    public void InteractiveAnimationInit(Vector3 targetPosition, Quaternion targetRotation, InteractiveType type, GameObject interactiveObject)
    {
        // Only stores the request; matching starts later in Update, once the type's transition is
        // active. transformAdjust and interactiveMoving are not reset here.
        this.targetPosition = targetPosition;
        this.targetRotation = targetRotation;
        this.type = type;
        this.interactiveObject = interactiveObject;

        // Zeroing the rigidbody velocity and raising rSpeedClear stop the player's current motion
        // before matching takes over its transform.
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        PlayerConst.rSpeedClear = true;
    }

    /// <summary>
    /// Passes this component to the object's IInteractiveObject.act and turns player physics back
    /// on. The object needs that component, or GetComponent returns null and the call throws.
    /// </summary>
    public void AnimationEnd()
    {
        interactiveObject.GetComponent<IInteractiveObject>().act(this);

        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
    }

    /// <summary>
    /// 机关下压
    /// </summary>
    public void InteractiveMove()
    {
        // Uses the startPosition, endPosition and journeyLength left by the last matching branch
        // that set them, so call it after such a branch has finished; speed keeps its last value.
        startTime = Time.time;

        interactiveMoving = true;
    }

    /// <summary>
    /// 双状态开关动画播放
    /// </summary>
    void TwoWaySwitchPlay()
    {
        //开关风叶
        if (interactiveObject.GetComponent<TwoWaySwitch>().type == TwoWaySwitch.Type.BigFanSwitch)
        {
            // Every branch below follows one pattern. On the first frame its transition reports
            // IsInTransition while transformAdjust is false, startMatching begins from the
            // player's current transform toward the target pose. On later frames Step advances it
            // until IsMatching turns false, and then the player is snapped exactly to the target.
            // Here, Default uses the Down matcher and ends dispatch; Altered uses the Up matcher.
            if (interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Default)
            {
                if (mNormalToBigFanSwitchDwon.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;

                    mNormalToBigFanSwitchDwon.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToBigFanSwitchDwon.Step();
                    if (!mNormalToBigFanSwitchDwon.IsMatching)
                    {
                        transformAdjust = false;

                        type = InteractiveType.None;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;
                    }
                }
            }
            else if (interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Altered)
            {
                if (mNormalToBigFanSwitchUp.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;

                    mNormalToBigFanSwitchUp.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToBigFanSwitchUp.Step();
                    if (!mNormalToBigFanSwitchUp.IsMatching)
                    {
                        transformAdjust = false;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;

                        // Upward press path: e.g. Press at y 1.00 gives endPosition y 1.09 and
                        // journeyLength 0.09, covered in 0.09 s at speed 1 or 1.5 s at 0.06.
                        startPosition = interactiveObject.transform.Find("Press").position;
                        endPosition = startPosition + Vector3.up * DeltaHeight;
                        journeyLength = Vector3.Distance(startPosition, endPosition);
                    }
                }
            }
        }
        //墙壁藏宝箱
        if (interactiveObject.GetComponent<TwoWaySwitch>().type == TwoWaySwitch.Type.WallChestVertical)
        {
            // Wall chest: Default moves Press down by DeltaHeight and Altered moves it up. Neither
            // branch clears type, so Update keeps calling this method.
            if(interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Default)
            {
                if (mNormalToWallChestVerticalDown.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;

                    mNormalToWallChestVerticalDown.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToWallChestVerticalDown.Step();
                    if (!mNormalToWallChestVerticalDown.IsMatching)
                    {
                        transformAdjust = false;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;

                        startPosition = interactiveObject.transform.Find("Press").position;
                        endPosition = startPosition - Vector3.up * DeltaHeight;
                        journeyLength = Vector3.Distance(startPosition, endPosition);
                    }
                }
            }
            else if (interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Altered)
            {
                if (mNormalToWallChestVerticalUp.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;

                    mNormalToWallChestVerticalUp.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToWallChestVerticalUp.Step();
                    if (!mNormalToWallChestVerticalUp.IsMatching)
                    {
                        transformAdjust = false;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;

                        startPosition = interactiveObject.transform.Find("Press").position;
                        endPosition = startPosition + Vector3.up * DeltaHeight;
                        journeyLength = Vector3.Distance(startPosition, endPosition);
                    }
                }
            }
        }

        //电池插槽
        if(interactiveObject.GetComponent<TwoWaySwitch>().type == TwoWaySwitch.Type.BatterySlot)
        {
            // Battery slot: Default plays the insertion transition and Altered the removal one;
            // neither computes a Press path.
            if (interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Default)
            {
                if (mNormalToBatterySlotIn.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;
                    mNormalToBatterySlotIn.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToBatterySlotIn.Step();
                    if (!mNormalToBatterySlotIn.IsMatching)
                    {
                        transformAdjust = false;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;
                    }
                }
            }
            else if (interactiveObject.GetComponent<TwoWaySwitch>().status == TwoWaySwitch.Status.Altered)
            {
                if (mNormalToBatterySlotOut.IsInTransition() && transformAdjust == false)
                {
                    transformAdjust = true;
                    mNormalToBatterySlotOut.startMatching(Const.player.transform, targetPosition, targetRotation);
                }
                else if (transformAdjust == true)
                {
                    mNormalToBatterySlotOut.Step();
                    if (!mNormalToBatterySlotOut.IsMatching)
                    {
                        transformAdjust = false;

                        Const.player.transform.rotation = targetRotation;
                        Const.player.transform.position = targetPosition;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 瞬时机关动画播放
    /// </summary>
    void DelayedButtonPlay()
    {
        //光源单能量
        if (interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.LightEnergy)
        {
            if (mNormalToLightEnergy.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
                mNormalToLightEnergy.startMatching(Const.player.transform, targetPosition, targetRotation);
            }
            else if (transformAdjust == true)
            {
                mNormalToLightEnergy.Step();
                if (!mNormalToLightEnergy.IsMatching)
                {
                    transformAdjust = false;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;

                    //开关按下速度 0.06 距离是0.09

                    speed = 0.06f;
                    DeltaHeight = 0.09f;
                    startPosition = interactiveObject.transform.Find("Press").position;
                    // Unlike the switch paths, this one runs along the object's negative forward
                    // axis rather than world up. With forward (0,0,1) and Press at z 2.00, the end
                    // is z 1.91.
                    endPosition = startPosition - interactiveObject.transform.forward * DeltaHeight;
                    journeyLength = Vector3.Distance(startPosition, endPosition);
                }
            }
        }

        //打开宝箱
        if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.TreasureBox)
        {
            if (mNormalToTreasureBox.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
                mNormalToTreasureBox.startMatching(Const.player.transform, targetPosition, targetRotation);
            }
            else if (transformAdjust == true)
            {
                mNormalToTreasureBox.Step();
                if (!mNormalToTreasureBox.IsMatching)
                {
                    transformAdjust = false;
                    type = InteractiveType.None;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;

                    // Switching the player Animator to unscaled time lets its animation advance
                    // independently of Time.timeScale; this is set before Const.GamePause is
                    // called.
                    Const.playerGlobalVariableAgent.PlayerAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

                    Const.GamePause();
                }
            }
        }

        //风叶顺时针
        if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.BigFanClockwise)
        {
            if (mNormalToBigFanClockwise.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
                mNormalToBigFanClockwise.startMatching(Const.player.transform, targetPosition, targetRotation);
            }
            else if (transformAdjust == true)
            {
                mNormalToBigFanClockwise.Step();
                if (!mNormalToBigFanClockwise.IsMatching)
                {
                    transformAdjust = false;
                    type = InteractiveType.None;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;
                }
            }
        }

        //风叶逆时针
        if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.BigFanCounterClockwise)
        {
            if (mNormalToBigFanCounterClockwise.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
                mNormalToBigFanCounterClockwise.startMatching(Const.player.transform, targetPosition, targetRotation);
            }
            else if (transformAdjust == true)
            {
                mNormalToBigFanCounterClockwise.Step();
                if (!mNormalToBigFanCounterClockwise.IsMatching)
                {
                    transformAdjust = false;
                    type = InteractiveType.None;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;
                }
            }
        }

        //瞬时开关动画
        if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.TimingButton)
        {
            if (mNormalToInstantPress.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
                mNormalToInstantPress.startMatching(Const.player.transform, targetPosition, targetRotation);
            }
            else if (transformAdjust == true)
            {
                mNormalToInstantPress.Step();
                if (!mNormalToInstantPress.IsMatching)
                {
                    transformAdjust = false;
                    type = InteractiveType.None;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;
                }
            }
        }

        //复合机关
        if(interactiveObject.GetComponent<DelayedButton>().type == DelayedButton.Type.RunOnce)
        {
            // The compound case uses its matcher only to detect the transition; the pose is then
            // approached by hand below.
            if (mNormalToCompound.IsInTransition() && transformAdjust == false)
            {
                transformAdjust = true;
            }
            else if (transformAdjust == true)
            {
                // The target is read every frame from getPlayerPos(), so a moving anchor is
                // followed; its forward gives the facing, with world up.
                targetRotation = Quaternion.LookRotation(PlayerConst.InteractiveObject.getPlayerPos().forward, Vector3.up);
                targetPosition = PlayerConst.InteractiveObject.getPlayerPos().position;

                // Exponential approach: t = deltaTime × 20, about 0.33 at 60 fps, closes a third
                // of the remaining gap each frame. If deltaTime is above 0.05, t exceeds 1, Lerp
                // clamps it, and the target is reached at once.
                Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, targetPosition, Time.deltaTime * 20.0f);
                Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, targetRotation, Time.deltaTime * 20.0f);
                // Only position is tested against the 0.01 threshold; rotation is snapped along
                // with it however far it still had to turn.
                if (Vector3.Distance(Const.player.transform.position, targetPosition) <= 0.01f)
                {
                    transformAdjust = false;
                    type = InteractiveType.None;

                    Const.player.transform.rotation = targetRotation;
                    Const.player.transform.position = targetPosition;
                }
            }
        }
    }
}

/*
 * Animator state behaviour for the start of the bow draw. On entry it sends the ExtractArrow audio
 * event through RYL_HandleEvent, allows turning and returns any leftover arrow to its pool. While
 * the state plays, it spawns a pooled arrow once the clip is 80% through and the energy vessel
 * holds enough, or it tears the archery setup down if the left trigger is released first. Every
 * callback acts only for base layer 0 and shares mLastTime, so a callback that reads the same
 * Time.realtimeSinceStartup as the last handled one is skipped. mHasEnd latches after the first
 * decision, so the spawn or the cancel happens at most once per entry.
 */
using UnityEngine;

public class ArcheryBegin : StateMachineBehaviour
{
    public LayerMask ArrowLayer;

    /// <summary>
    /// Weight written to animator layer 5 while the player state is archery; it is rebuilt from 0
    /// on every entry.
    /// </summary>
    private float mFootAnimationWeight = 0f;
    private bool mHasEnd = false;
    //名称
    private readonly string NAME_CURRENTENERGY = "当前能量";
    private readonly string NAME_EMPTY = "Empty";
    //Hash
    private readonly int HASH_ISROTATING = Animator.StringToHash("IsRotating");
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_BOWLOOSEN = Animator.StringToHash("BowLoosen");
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_END = Animator.StringToHash("End");
    private bool mHasArrow = false;
    float mLastTime = 0f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ExtractArrow]);
        // The same behaviour instance is reused on every entry into the state, so its per-entry
        // flags must be reset here.
        mHasEnd = false;
        mHasArrow = false;
        mFootAnimationWeight = 0f;
        animator.SetBool(HASH_ISROTATING, true);       //允许左右转身
        // Clearing the static reference matters because the move step only spawns an arrow while
        // ArrowFSM is null.
        if (PlayerGlobalVariableAgent.ArrowFSM != null)  //如果已经创建箭头则删除
        {
            Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
            PlayerGlobalVariableAgent.ArrowFSM = null;
        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        animator.SetFloat(HASH_IDLELEG, -3f);
        animator.SetBool(HASH_ISROTATING, false);       //禁止左右转身
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        // The 0.8 check below runs before the release check. Once 0.8 is reached with no arrow,
        // that branch latches mHasEnd, so from then on this state never reaches the cancel path.
        if (mHasEnd)
        {
            return;
        }
        //弓箭动画播放到一定时长，显示箭头
        if (stateInfo.normalizedTime >= 0.8f && PlayerGlobalVariableAgent.ArrowFSM == null)
        {
            //每次生成箭头的时候会消费，消费判断放在这里。
            if (Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value >= Const.playerGlobalVariableAgent.ArrowConsume
                && animator.GetInteger(HASH_PLAYERSTATE) == 13)
            {
                //弓显示，弓显示和箭头显示合并，因为播放弓是瞬间的过程，使用OnStateEnter()需要等到一定时长才能显示
                Debug.Log("显示光箭");
                GameObject tmpGameObject = Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastInstantiate(
                Const.playerGlobalVariableAgent.ArrowGeneratePoint.position,  //弓箭显示位置
                Const.playerGlobalVariableAgent.ArrowGeneratePoint.rotation,
                null);

                Const.playerGlobalVariableAgent.SetArrow(tmpGameObject);//设置箭头
                                                                        //播放充能声音
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ArrowPullOut]);
                mHasEnd = true;
            }
            else
            {
                // Also reached when PlayerState is not 13, so in either case no arrow is spawned
                // for this entry.
                Debug.Log("能量不足");
                mHasEnd = true;
            }
        }
        //取消弓箭
        else if (Const.playerGlobalVariableAgent.InputLeftTrigger < 0.5f)
        {
            // Reached only before 0.8 or while an arrow already exists. It undoes the archery
            // setup the same way ArcheryDetect's cancel path does and fires End.
            Debug.Log("弓箭消失");
            PlayerConst.rIsArcheryState = false;    //退出射箭状态
            Const.playerGlobalVariableAgent.setAimIKEnable(false);  //射箭IK禁用
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0f);    //弓动画回到空闲
            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);  //禁用弓

            if (PlayerGlobalVariableAgent.ArrowFSM != null)  //如果已经创建箭头则删除
            {
                Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
                PlayerGlobalVariableAgent.ArrowFSM = null;
            }
            animator.SetTrigger(HASH_END);
            mHasEnd = true;
            //停止充能声音
            Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ArrowPullOut]);
        }
        //const.Play Player Foot Animation
        if(animator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerAnimatorStateEnum.PlayerAnimatorState_Archery)
        {
            // Runs on each handled step until mHasEnd latches, including the step that latches it.
            // At 60 fps deltaTime is about 0.0167, so each step adds about 0.5 and the weight
            // reaches the cap of 1 on the second step.
            mFootAnimationWeight += Time.deltaTime * 30f;
            if(mFootAnimationWeight > 1f)
            {
                mFootAnimationWeight = 1f;
            }
            animator.SetLayerWeight(5, mFootAnimationWeight);//模拟开始射击时左腿跨过后半身以固定射击方向
        }
    }
}

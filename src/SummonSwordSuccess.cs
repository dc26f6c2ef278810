/*
 * Settles a sword summon. On entry it sends AkEventGather entry 5 if the current energy covers
 * SwordConsume, then clears its per-visit flags. Once the clip passes 26%, it checks energy again,
 * a single time per visit. With enough energy it records the MessengerOfLight achievement, sets
 * HasSword, activates the sword and its line detector, plays StickIdle on the sword animator, and
 * sends the energy-reduction event to the FSM. Otherwise it turns the arm shine off.
 */
using UnityEngine;

public class SummonSwordSuccess : StateMachineBehaviour {
    public float StoreTime = 2;

    private readonly string NAME_CURRENTENERGY = "当前能量";
    private readonly string NAME_STICKIDLE = "StickIdle";

    private readonly string EVENT_REDUCEERNERGY = "光剑减能";
    private readonly string EVENT_BREAK = "break";

    private readonly string TAG_NORMAL = "Normal";
    private readonly string TAG_LOCK = "Lock";

    private readonly int HASH_SUCCESS = Animator.StringToHash("Success");

    private bool mRaising;

    private bool mHasActive;
    private float mStoreTiming;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This check only decides whether the entry event plays; the sword itself depends on the
        // second check at 26%.
        if (Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value >= Const.playerGlobalVariableAgent.SwordConsume) {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[5]);
        }

        mRaising = true;
        mHasActive = false;
        mStoreTiming = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // mHasActive limits the block to one frame per visit, the first frame at or past 26%.
        if (!mHasActive && stateInfo.normalizedTime >= 0.26f) {
            // Energy is read again here rather than reusing the entry result.
            if (Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value >= Const.playerGlobalVariableAgent.SwordConsume) {
                CollectionData.Achievements(CollectionData.Achievement.MessengerOfLight);
                
                Debug.Log("光剑出现");
                // Once set, SummonSwordControl stops accepting summon input.
                Const.playerGlobalVariableAgent.HasSword = true;
                Const.playerGlobalVariableAgent.PlayerSwordLineDetect.gameObject.SetActive(true);
                Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(true);
                Const.playerGlobalVariableAgent.SwordAnimator.Play(NAME_STICKIDLE, 0, 0);
                // Energy is spent by sending an event to the FSM, not by writing the int directly.
                Const.playerGlobalVariableAgent.EnergyVesselFSM.SendEvent(EVENT_REDUCEERNERGY);
                Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(0, 0, 0);
            } else{
                Debug.Log("能量不足");
                Const.playerGlobalVariableAgent.ArmShineControl.SetShineSwitch(1, 0);
            }

            // Set in both branches, so a failed summon also stops further checks in this visit.
            mHasActive = true;
        }
    }

}

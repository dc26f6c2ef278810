/*
 * Flashes the player's body when health drops. Each frame it compares the health FSM float
 * curBlood with the previous frame's value. A decrease turns on the first vibrator object and
 * tints the first material of every body part with the hit colour on _fujiacolor. The tint reverts
 * to white after 0.2 s; a rise in health does nothing.
 */
using UnityEngine;

/// <summary>
/// 玩家受击提示
/// </summary>
public class PlayerBeHitHint : MonoBehaviour {

    [SerializeField]
    Transform[] BodyPart;

    bool mFlash;
    float mLastBlood;       //记录上一帧血量值

    float mContinueTime = 0.2f;     //受击高亮持续时间
    float mTimeKeeping;

    readonly string NAME_CURRENTBLOOD = "curBlood";

    readonly string COLOR_NAME = "_fujiacolor";
    readonly Color COLOR_HIT = new Color(0,0,1,0);
    readonly Color COLOR_WHITE = new Color(1, 1, 1, 0);
    Renderer[] RendererPart;

    // Use this for initialization
    void Start ()
    {
        mFlash = false;
        mTimeKeeping = 0;
        // The baseline is read at Start, so the starting health is not taken for a hit.
        mLastBlood = Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value;

        //存储角色身上所有material的引用
        RendererPart = new Renderer[BodyPart.Length];
        for (int i = 0; i < BodyPart.Length; i++)
        {
            // RendererPart runs parallel to BodyPart, so each body part needs a Renderer.
            RendererPart[i] = BodyPart[i].GetComponent<Renderer>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value < mLastBlood)
        {
            mFlash = true;
            // A new hit during a flash restarts the 0.2 s timer.
            mTimeKeeping = 0;

            //启动抖动马达
            Const.playerGlobalVariableAgent.VibratorGather[0].SetActive(true);
        }
        mLastBlood = Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value;

        //受击后高亮
        if(mFlash)
        {
            for (int i = 0; i < BodyPart.Length; i++)
            {
                // The tint is written on every frame of the flash, which lasts about 12 frames at
                // 60 fps.
                RendererPart[i].materials[0].SetColor(COLOR_NAME, COLOR_HIT);
            }
            mTimeKeeping += Time.deltaTime;
            if (mTimeKeeping >= mContinueTime)
            {
                mFlash = false;
                for (int i = 0; i < BodyPart.Length; i++)
                {
                    RendererPart[i].materials[0].SetColor(COLOR_NAME, COLOR_WHITE);
                }
            }
        }
    }
}

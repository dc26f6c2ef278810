/*
 * On start, copies one of two serialized regeneration times into
 * PlayerRestoreBlood.RestoreOneBloodTime, based on the configured difficulty.
 */
using UnityEngine;

public class ExchangeStoryMode : MonoBehaviour
{
    #region Params

    #region Floats

    [SerializeField]
    private float StoryBloodReturnTime;//普通难度下恢复一滴血所需秒数
    [SerializeField]
    private float ChallengeBloodReturnTime;//困难难度下恢复一滴血所需秒数

    #endregion

    #region strings

    private readonly string FSM_BLOODRETURN = "回血FSM";
    private readonly string FLOAT_BLOODRETURNTIME = "恢复一滴血所用时间";

    #endregion

    #region Classes

    [SerializeField]
    private PlayerRestoreBlood PlayerRestoreBlood;

    #endregion

    #endregion

    #region Lcoal

    void Start()
    {
        int DifficultyLevel = ConfigData.GetDifficulty();
        // Only difficulty 0 gets StoryBloodReturnTime; every other value, including unexpected
        // ones, gets ChallengeBloodReturnTime.
        if (DifficultyLevel == 0)//普通难度
        {
            this.PlayerRestoreBlood.RestoreOneBloodTime = StoryBloodReturnTime;
        }
        else//困难难度
        {
            this.PlayerRestoreBlood.RestoreOneBloodTime = ChallengeBloodReturnTime;
        }
    }
    #endregion

}

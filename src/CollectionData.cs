/*
 * Keeps the player's collection progress, lifetime counters and per-scene timings, and turns them
 * into Steam achievements and stats. Gameplay code reports events through the static Achievements
 * method or the Add/Increase methods. These update a dictionary or counter, save through
 * HandleData, and call UnlockAchievement once a goal is met. InitCallback must run first to
 * register the Steam callbacks; DataInteraction then requests stats, and when they arrive
 * OnUserStatsReceived merges Steam's state and InitUnlockAchievement replays local progress.
 * UnlockAchievement raises m_bStoreStats so that a later DataInteraction pushes the counters, and
 * it grants Platinum once every other entry is achieved. Nearly every method goes through the
 * shared static instance field.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollectionData
{
    /// <summary>
    /// One achievement entry. Its position in m_Achievements must equal (int)m_eAchievementID,
    /// because every lookup indexes the array by the enum value. The enum name, via ToString(), is
    /// also the API name sent to Steam.
    /// </summary>
    [Serializable]
    public class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        /// <summary>
        /// Serializers that honor NonSerialized skip the description. It is only filled from
        /// Steam's "desc" display attribute in OnUserStatsReceived or by the constructor.
        /// </summary>
        [NonSerialized]
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }

    }


    /// <summary>
    /// The single shared object. Many methods mix instance.X with plain field access, so they only
    /// behave consistently when called on this same object.
    /// </summary>
    public static CollectionData instance;

    /// <summary>
    /// Holds 17 entries. Index 0 is 0, and each later index n lines up with the two-digit tag n
    /// written beside it.
    /// </summary>
    public static float[] positions = new float[]
    {
        0,
        151.8f,//01
        107.3f,//02
        117.9f,//03
        20.5f,//04
        -77.4f,//05
        -105.3f,//06
        -107.7f,//07
        -113.5f,//08
        -89.2f,//09
        -80.5f,//10         
        -93.8f,//11
        -112.2f,//12
        -89.1f,//13
        -41.2f,//14
        -12f,    //15
        -0.4f     //16
    };

    [SerializeField]
    public string versionNumber;

    /// <summary>
    /// Together with m_bStatsValid and m_bStoreStats, this drives the Steam exchange. Requested
    /// means RequestCurrentStats succeeded, Valid means an OK stats reply for this game arrived,
    /// and Store means counters wait to be pushed. All three are skipped by serialization, so a
    /// loaded object starts with them false.
    /// </summary>
    [NonSerialized]
    public bool m_bRequestedStats;
    [NonSerialized]
    public bool m_bStatsValid;
    [NonSerialized]
    public bool m_bStoreStats;

    /// <summary>
    /// Set only at the end of InitUnlockAchievement, after local progress has been replayed into
    /// the achievement list once.
    /// </summary>
    public bool initLocalAchievement = false;

    /// <summary>
    /// Filled from SteamUtils.GetAppID in InitCallback. Each callback compares it with the incoming
    /// m_nGameID to drop replies meant for other apps.
    /// </summary>
    [NonSerialized]
    public CGameID m_GameID;
    /// <summary>
    /// These handles keep the registered Steam callbacks alive. They are assigned only in
    /// InitCallback, so no reply is handled before that call.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Each Achieved_N is a saved latch for the achievement at array index N-1 (for example,
    /// Achieved_5 is DancedGracefully at index 4). Events set them so that InitUnlockAchievement
    /// can re-grant one-off achievements that leave no other trace in the save.
    /// </summary>
    public bool Achieved_1;
    public bool Achieved_5;
    public bool Achieved_6;
    public bool Achieved_17;
    public bool Achieved_20;
    public bool Achieved_22;
    public bool Achieved_23;
    public bool Achieved_24;
    public bool Achieved_27;
    public bool Achieved_29;
    public bool Achieved_30;
    public bool Achieved_31;

    //成就
    [SerializeField]
    public Achievement_t[] m_Achievements = new Achievement_t[]
    {            //List.m_strName  List.m_desc
        new Achievement_t(Achievement.Platinum, "白金",   "获得其他的奖杯。"),
        new Achievement_t(Achievement.PerfectMemory, "完美回忆",   "收集全部记忆碎片。"),
        new Achievement_t(Achievement.NeverFallDown, "屹立不倒",   "收集全部的HP能量。"),
        new Achievement_t(Achievement.MessengerOfLight, "光之使者",   "使用超过1000把光剑/箭的能量。"),
        new Achievement_t(Achievement.DancedGracefully, "翩翩起舞",   "收集蝴蝶时，让舞蝶跟随超过20秒。"),
        new Achievement_t(Achievement.SecretRoom, "秘密房间",   "进入游戏内一个特别的地方。"),
        new Achievement_t(Achievement.HeroCloak, "英雄披风",   "获得红色披风。"),
        new Achievement_t(Achievement.BreathOfDragon, "龙之吐息",   "战胜第一个boss"),
        new Achievement_t(Achievement.FootprintOfPoisonousBouquet, "毒花脚印",   "战胜第二个boss"),
        new Achievement_t(Achievement.BurningLizard, "烈焰壁虎",   "战胜第三个BOSS"),
        new Achievement_t(Achievement.ShadowOfSpider, "黑塔蛛影",   "战胜第四个BOSS"),
        new Achievement_t(Achievement.Buddha, "镭光佛陀",   "战胜第五个boss"),
        new Achievement_t(Achievement.CollidingEachOther, "双罐撞击",   "战胜第六个boss"),
        new Achievement_t(Achievement.LightingAxe, "夜光战斧",   "战胜第七个boss"),
        new Achievement_t(Achievement.DarkEnding, "暗之终焉",   "战胜最后的boss"),
        new Achievement_t(Achievement.DreamAboutUs,"梦见你我",   "收集3部动画"),
        new Achievement_t(Achievement.MaximumLimit, "最大极限",   "连续爆满20根剑"),
        new Achievement_t(Achievement.FirstBlood, "第一滴血",   "第一次死亡"),
        new Achievement_t(Achievement.KeepAtIt, "再接再厉",   "死亡6次"),
        new Achievement_t(Achievement.CuriousCoincidence, "机缘巧合",   "光剑被碰爆触发"),
        new Achievement_t(Achievement.ShortestClearance, "最速通关",   "在xxx时间内全部通关"),
        new Achievement_t(Achievement.GamesLinkage1, "艾希",   "找到艾希的模型"),
        new Achievement_t(Achievement.GamesLinkage2, "蜡烛人",   "找到蜡烛人模型，用爆剑点亮蜡烛，并看着它烧没"),
        new Achievement_t(Achievement.ShouldersOfGiants, "巨人的肩膀",   "站到大花Boss上"),
        new Achievement_t(Achievement.PurificationToSouls, "心灵净化",   "清除全部小怪"),
        new Achievement_t(Achievement.CareAboutOrIgonre, "爱理不理",   "一个小怪都不杀"),
        new Achievement_t(Achievement.AngerOfLight, "光之愤怒",   "3秒内消灭一个“大个子”"),
        new Achievement_t(Achievement.InvalidArrows, "弓箭无效",   "用弓箭射击boss3下"),
        new Achievement_t(Achievement.IndulgeInDream, "沉迷梦境",   "某关通关时间超过1个小时"),
        new Achievement_t(Achievement.WakeUp, "如梦方醒",   "看完演职员表"),
        new Achievement_t(Achievement.TakeSwordAsNail, "以剑为钉",   "把剑当钉子使")
    };

    /// <summary>
    /// The member order must match m_Achievements exactly, giving 31 values from 0 to 30. Inserting
    /// or reordering a member shifts every index lookup and changes the Steam API name of the
    /// entry.
    /// </summary>
    public enum Achievement
    {
        Platinum,
        PerfectMemory,
        NeverFallDown,
        MessengerOfLight,
        DancedGracefully,
        SecretRoom,
        HeroCloak,
        BreathOfDragon,
        FootprintOfPoisonousBouquet,
        BurningLizard,
        ShadowOfSpider,
        Buddha,
        CollidingEachOther,
        LightingAxe,
        DarkEnding,
        DreamAboutUs,
        MaximumLimit,
        FirstBlood,
        KeepAtIt,
        CuriousCoincidence,
        ShortestClearance,
        GamesLinkage1,
        GamesLinkage2,
        ShouldersOfGiants,
        PurificationToSouls,
        CareAboutOrIgonre,
        AngerOfLight,
        InvalidArrows,
        IndulgeInDream,
        WakeUp,
        TakeSwordAsNail
    }

    /// <summary>
    /// These dictionaries carry no serialization attribute of their own; each has a string twin
    /// below that is marked SerializeField. Only the keys matter to the checks in this class, which
    /// test ContainsKey or Count.
    /// </summary>
    public Dictionary<string, bool> cards = new Dictionary<string, bool>();
    public Dictionary<string, bool> cartoons = new Dictionary<string, bool>();
    public Dictionary<string, bool> bloodCells = new Dictionary<string, bool>();
    [SerializeField]
    public string cardsStr;
    [SerializeField]
    public string cartoonsStr;
    [SerializeField]
    public string bloodCellsStr;
    [SerializeField]
    public bool collectAllBloodCells;
    [SerializeField]
    public int usedLightSwordNumber;

    /// <summary>
    /// Records every cloak the player has switched to. InitUnlockAchievement grants HeroCloak if
    /// "Red" is a key here, even if another cloak is current.
    /// </summary>
    public Dictionary<string, bool> cloakDic = new Dictionary<string, bool>();
    [SerializeField]
    public string currentCloakName = "Blue";
    [SerializeField]
    public string cloakDicStr;

    public Dictionary<string, bool> animations = new Dictionary<string, bool>();
    [SerializeField]
    public string animationsStr;

    [SerializeField]
    public int numberOfDeaths;

    [SerializeField]
    public float allTime;
    /// <summary>
    /// Starts above the 15-second threshold in DataInteraction, so the first not-initialized
    /// warning is logged at once and then about every 15 seconds.
    /// </summary>
    float debugTimer = 20f;
    /// <summary>
    /// CountAllTime compares the summed per-chapter shortestTime against this limit. 14400 seconds
    /// is 4 hours, assuming the timer records seconds.
    /// </summary>
    public float ShortestClearanceTime = 14400f;

    /// <summary>
    /// Maps a scene name to true once that scene is reported by AddToLevelmonstersDic_Die. AllDie
    /// needs every scene in Collections.mMonsterScenes present here with a true value. The _Alive
    /// dictionary works the same way for AllAlive.
    /// </summary>
    public Dictionary<string, bool> levelMonstersDic_Die = new Dictionary<string, bool>();
    [SerializeField]
    public string levelMonstersDic_Die_Str;
    public Dictionary<string, bool> levelMonstersDic_Alive = new Dictionary<string, bool>();
    [SerializeField]
    public string levelMonstersDic_Alive_Str;

    [SerializeField]
    public int shootBossTimes;

    [SerializeField]
    public bool isIndulgeIn;
    public bool isTakeSwordAsNail;
    /// <summary>
    /// The playTime threshold, in the same unit as SceneInfos.playTime, for IndulgeInDream. It is
    /// used by both Achievement29 and the replay loop in InitUnlockAchievement.
    /// </summary>
    public float IndulgeInDreamTime = 3600f;

    public Dictionary<string, bool> scenes = new Dictionary<string, bool>();
    [SerializeField]
    public string scenesStr;

    /// <summary>
    /// Per-scene timing and monster counts, created by AddToScenes. JudgeAllLevelsIsPassed and
    /// CountAllTime read shortestTime for each visible chapter, and ClearTime and InitLastTime
    /// reset the other timers.
    /// </summary>
    public Dictionary<string, SceneInfos> ScenesInfosDic = new Dictionary<string, SceneInfos>();
    [SerializeField]
    public string ScenesInfosDicStr;
    public Dictionary<string, string> ScenesInfoStrsDic = new Dictionary<string, string>();

    #region 计时器

    private string TimerStr = "Timer";

    /// <summary>
    /// Cache of the scene object named "Timer", refreshed by SaveTime on every call.
    /// onlyOneLevelUnpassed uses a local of the same name instead.
    /// </summary>
    public static GameObject timerObj;

    #endregion

    [SerializeField]
    public string cartoonsStr2;
    public Dictionary<string, bool> cartoons2 = new Dictionary<string, bool>();

    public List<SaveFileInfos> saveFilesList = new List<SaveFileInfos>();

    /// <summary>
    /// A shortestTime of 0 means the scene has never been passed. JudgeAllLevelsIsPassed relies on
    /// that to decide whether every chapter is cleared.
    /// </summary>
    public class SceneInfos
    {
        public bool isPassed = false;
        public float playTime = 0;
        public float lastTime = 0;
        public float shortestTime = 0;

        public float thisPlayTime = 0;

        public int leftMonstersNumber;
        public int killMonstersNumber;
    }

    /// <summary>
    /// AddTo_saveFilesList treats two entries as the same save point when the scene and the
    /// resurrection position both match; path plays no part in that test.
    /// </summary>
    public class SaveFileInfos
    {
        public string path ;
        public string currentScene;
        public Vector3 resurrectionPosition;
    }

    public CollectionData()
    {
    }

    #region STEAM

    /// <summary>
    /// Must run once SteamManager is up. If it is not, it returns early and no callbacks are
    /// registered, so OnUserStatsReceived can never set m_bStatsValid.
    /// </summary>
    public void InitCallback()
    {
        Debug.Log("InitCallback开始执行");
        if (!SteamManager.Initialized)
        {
            Debug.Log("SteamManager初始化失败 1！");
            return;
        }

        // Stored before the callbacks are created, so the game-ID filter in each handler is ready
        // when the first reply arrives.
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // Resetting both flags makes the next DataInteraction call ask Steam for fresh stats.
        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    /// <summary>
    /// Polled repeatedly (it accumulates Time.deltaTime). On each call it makes at most one stats
    /// request and, after a valid reply, pushes the three counters whenever m_bStoreStats is
    /// raised.
    /// </summary>
    public void DataInteraction()
    {
        if (!SteamManager.Initialized)
        {
            // Throttles the warning. For example, with a 60 fps frame time the log repeats roughly
            // every 900 calls while Steam stays down.
            debugTimer += Time.deltaTime;
            if (debugTimer > 15f)
            {
                Debug.Log("SteamManager初始化失败 2！");
                debugTimer = 0;
            }
            return;
        }

        // 请求唯一一次统计和成就数据在他们可用时。
        if (!m_bRequestedStats)
        {
            // 如果用户没有登录他们的Steam账户，你不能 request/change 统计和成就数据
            // 这条件永远不会触发当游戏中运行外部的Steam进程（K.SteamClient().IsLoggedOn() 永远为false）。
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // 请求Steam统计和成就数据
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // 这个函数根据多种原因可以返回false，如果之和它不应该被称为是真的。
            // 它不会发生，除非Steam客户端创建失败。
            m_bRequestedStats = bSuccess;
        }

        // Nothing is written to Steam until OnUserStatsReceived accepts an OK reply. Until then,
        // m_bStoreStats stays raised and the push happens on a later call.
        if (!m_bStatsValid)
            return;

        // 存储统计和成就数据到Steam数据如果必要
        if (m_bStoreStats)
        {
            // Sends the three lifetime counters under fixed stat names, which must match the names
            // configured for the app on Steam.
            SteamUserStats.SetStat("usedLightSwordNumber", usedLightSwordNumber);
            SteamUserStats.SetStat("numberOfDeaths", numberOfDeaths);
            SteamUserStats.SetStat("shootBossTimes", shootBossTimes);

            // StoreStats commits the stats set above together with any achievements set through
            // SetAchievement since the last commit.
            bool bSuccess = SteamUserStats.StoreStats();
            // If this failed, we never sent anything to the server, try
            // again later.
            m_bStoreStats = !bSuccess;
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Re-checked because OnUserStatsStored calls this method directly with a synthetic
        // callback.
        if (!SteamManager.Initialized)
        {
            return;
        }

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // 载入统计数据、成就描述和成就取消完成状态
                foreach (var ac in m_Achievements)
                {
                    // Because m_bAchieved is passed as an out argument, the call always overwrites
                    // the local flag with Steam's value, even when it returns false.
                    // InitUnlockAchievement below then re-grants whatever local progress still
                    // proves.
                    bool ret = SteamUserStats.GetAchievement(ac.m_eAchievementID.ToString(), out ac.m_bAchieved);
                    if (ret)
                    {
                        // Replaces the hard-coded name and description with the display attributes
                        // Steam holds for this API name.
                        ac.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ac.m_eAchievementID.ToString(), "name");
                        ac.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ac.m_eAchievementID.ToString(), "desc");
                        Debug.Log("Steam服务器:" + ac.m_strName + "--" + ac.m_bAchieved);
                        // Re-running the unlock with save=false repeats SetAchievement, raises
                        // m_bStoreStats and lets the Platinum check run without writing the save
                        // file for every entry.
                        if (ac.m_bAchieved)
                        {
                            UnlockAchievement(ac, false);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ac.m_eAchievementID +
                            "\nIs it registered in the Steam Partner site?");
                    }
                }
                // Replays local save progress after Steam's state is merged, then writes the
                // combined result to disk once.
                InitUnlockAchievement();

                HandleData.instance.SaveCollectionDataAsFile();
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: 我们已经收到响应Steam发送的统计数据请求
    // 在这一点上，应该被自动推送。直接用SetStat更新数据不是必要地。
    // 他很快就会反映在Steam上了。
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // 我们可能从其他应用程序中得到回调，要忽略他们
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // The synthetic reply passes the game-ID and result checks in OnUserStatsReceived,
                // so the reverted values are read back from Steam exactly as after a real request.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: 我们从服务器那里得到数据已经存储成功的响应。
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // 我们可能从其他应用程序中得到回调，要忽略他们
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Steam reports a max progress of 0 for a full unlock; any other value is a progress
            // notification carrying current and max counts.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" +
                    pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    #endregion

    #region 成就 统计

    /// <summary>
    /// Acts only while m_bStoreStats is already raised. On success it clears the flag, so the
    /// DataInteraction push is skipped until something raises it again.
    /// </summary>
    public void StoreInSteam(string name, int value)
    {
        if (!m_bStoreStats)
            return;

        SteamUserStats.SetStat(name, value);

        bool bSuccess = SteamUserStats.StoreStats();
        // If this failed, we never sent anything to the server, try
        // again later.
        m_bStoreStats = !bSuccess;
    }

    /// <summary>
    /// The float overload follows the same rule; SetStat picks the float Steam stat for this value.
    /// </summary>
    public void StoreInSteam(string name, float value)
    {
        if (!m_bStoreStats)
            return;
        SteamUserStats.SetStat(name, value);

        bool bSuccess = SteamUserStats.StoreStats();
        // If this failed, we never sent anything to the server, try
        // again later.
        m_bStoreStats = !bSuccess;
    }

    /// <summary>
    /// Marks the entry, tells Steam, optionally saves, and raises m_bStoreStats, then checks
    /// whether Platinum is now earned. Calling it again for an entry already achieved repeats all
    /// of these steps, including the save when save is true.
    /// </summary>
    public void UnlockAchievement(Achievement_t achievement, bool save = true)
    {
        // Guards against an enum value beyond the array. With 31 entries, any ID above 30 is
        // logged and ignored.
        if ((int)(achievement.m_eAchievementID) > instance.m_Achievements.Length - 1)
        {
            Debug.Log("要解锁的成就超过了成就列表的长度:" + achievement.m_eAchievementID);
            return;
        }

        // Set before the Steam call so the local flag holds even if SetAchievement throws.
        achievement.m_bAchieved = true;

        Debug.Log("解锁: " + achievement.m_strName);

        // Any exception from the Steam wrapper, for example when Steam is not initialized, is
        // logged and swallowed so that the local unlock and save still happen.
        try
        {
            SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        }
        catch (Exception)
        {
            Debug.Log("Steam解锁: " + achievement.m_strName + "出错!");
        }

        // InitUnlockAchievement and OnUserStatsReceived pass false so they can save once at the
        // end instead of after every entry.
        if (save)
        {
            HandleData.instance.SaveCollectionDataAsFile();
        }


        //Store stats in the Steam database.
        m_bStoreStats = true;

        // Stops at the first entry that is not Platinum and not yet achieved, or at once if
        // Platinum is already achieved. The code below is reached only when all 30 other entries
        // are achieved and Platinum is not.
        foreach (var ac in m_Achievements)
        {
            // If Platinum is already achieved, this branch fires on the first entry (Platinum
            // itself), so the loop returns right after setting Achieved_1.
            if (ac.m_bAchieved == false && (int) ac.m_eAchievementID!=(int)CollectionData.Achievement.Platinum
                || m_Achievements[(int) Achievement.Platinum].m_bAchieved)
            {
                if (m_Achievements[(int) Achievement.Platinum].m_bAchieved)
                {
                    Debug.Log("白金已经完成");
                    Achieved_1 = true;
                }else if (ac.m_bAchieved == false && (int) ac.m_eAchievementID!=(int)CollectionData.Achievement.Platinum)
                {
                    Debug.Log(ac.m_eAchievementID + ac.m_strName + " 没有完成,不能解锁白金");
                }
                return;
            }
        }

        // Reached with every other entry achieved. The recursive call then finds Platinum
        // achieved, so it returns from its first loop pass and does not recurse again. That call
        // uses the default save=true whatever the outer save was.
        Achieved_1 = true;
        instance.UnlockAchievement(m_Achievements[(int)Achievement.Platinum]);
    }

    //玩家达成的事件
    public static void Achievements(Achievement achievement)
    {
        // Events are dropped, not queued, until Steam stats arrive, so an event that happens
        // earlier only counts if its effect is also rebuilt from saved data by
        // InitUnlockAchievement.
        if (!instance.m_bStatsValid)
            return;

        switch (achievement)
        {
            // Platinum, PerfectMemory, NeverFallDown, HeroCloak, DreamAboutUs,
            // PurificationToSouls, CareAboutOrIgonre and IndulgeInDream do nothing here; other
            // methods of this class grant them.
            case Achievement.Platinum:
                break;
            case Achievement.PerfectMemory:
                break;
            case Achievement.NeverFallDown:
                break;
            case Achievement.MessengerOfLight:
                // Each event adds exactly one use; the achievement unlocks inside
                // IncreaseLightSwordNumber when the total reaches 1000.
                instance.IncreaseLightSwordNumber();
                break;
            case Achievement.DancedGracefully:
                // The latch is set before unlocking, so the save written by UnlockAchievement
                // already contains it.
                instance.Achieved_5 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.DancedGracefully]);
                break;
            case Achievement.SecretRoom:
                instance.Achieved_6 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.SecretRoom]);
                break;
            case Achievement.HeroCloak:
                break;
            // The eight boss entries sit next to each other in the enum, so the event value can
            // index the array directly with no per-case mapping.
            case Achievement.BreathOfDragon:
            case Achievement.FootprintOfPoisonousBouquet:
            case Achievement.BurningLizard:
            case Achievement.ShadowOfSpider:
            case Achievement.Buddha:
            case Achievement.CollidingEachOther:
            case Achievement.LightingAxe:
            case Achievement.DarkEnding:
                instance.UnlockAchievement(instance.m_Achievements[(int)achievement]);
                break;
            case Achievement.DreamAboutUs:
                break;
            case Achievement.MaximumLimit:
                instance.Achieved_17 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.MaximumLimit]);
                break;
            // Either value counts as one death; IncreaseNumberOfDeaths then decides which of the
            // two unlocks apply.
            case Achievement.FirstBlood:
            case Achievement.KeepAtIt:
                instance.IncreaseNumberOfDeaths();
                break;
            case Achievement.CuriousCoincidence:
                instance.Achieved_20 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.CuriousCoincidence]);
                break;
            // Recomputes the total from the saved shortest times instead of using a value carried
            // by the event.
            case Achievement.ShortestClearance:
                instance.CountAllTime();
                break;
            case Achievement.GamesLinkage1:
                instance.Achieved_22 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.GamesLinkage1]);
                break;
            case Achievement.GamesLinkage2:
                instance.Achieved_23 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.GamesLinkage2]);
                break;
            case Achievement.ShouldersOfGiants:
                instance.Achieved_24 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.ShouldersOfGiants]);
                break;
            case Achievement.PurificationToSouls:
                break;
            case Achievement.CareAboutOrIgonre:
                break;
            case Achievement.AngerOfLight:
                instance.Achieved_27 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.AngerOfLight]);
                break;
            case Achievement.InvalidArrows:
                instance.IncreaseShootBossTimes();
                break;
            case Achievement.IndulgeInDream:
                //成就29 在Timer内判定
                break;
            case Achievement.WakeUp:
                instance.Achieved_30 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.WakeUp]);
                break;
            case Achievement.TakeSwordAsNail:
                instance.Achieved_31 = true;
                instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.TakeSwordAsNail]);
                break;
            default:
                break;
        }
    }

    #region 读取本地存档，初始化解锁成就
    /// <summary>
    /// Rebuilds achievements from saved progress: collection counts, counters, Achieved_N latches,
    /// card keys, scene timings and monster dictionaries. Most unlocks here pass save=false and one
    /// save is written at the end. CountAllTime, AllDie and AllAlive unlock with the default
    /// save=true.
    /// </summary>
    public void InitUnlockAchievement()
    {
        Debug.Log("--根据本地存档初始化解锁成就--");

        #region 普通成就
        // An exact count of 32 is required here, while AddElementInCartoons instead checks every
        // non-empty title in the cartoon definitions.
        if (cartoons.Count == 32)
        {
            #region 记忆碎片集齐
            instance.UnlockAchievement(m_Achievements[(int)Achievement.PerfectMemory], false);
            #endregion
        }

        // Likewise an exact count: 15 blood cells grants NeverFallDown, and any other count,
        // including more, grants nothing here.
        if (bloodCells.Count == 15)
        {
            #region 全部血包
            instance.UnlockAchievement(m_Achievements[(int)Achievement.NeverFallDown], false);
            #endregion
        }

        if (usedLightSwordNumber >= 1000)
        {
            #region 累计消耗1000光剑
            instance.UnlockAchievement(m_Achievements[(int)Achievement.MessengerOfLight], false);
            #endregion
        }

        if (instance.Achieved_5)
        {
            #region 蓝蝶六百年
            instance.UnlockAchievement(m_Achievements[(int)Achievement.DancedGracefully], false);
            #endregion
        }

        if (instance.Achieved_6)
        {
            #region 玩下去，有秘密
            instance.UnlockAchievement(m_Achievements[(int)Achievement.SecretRoom], false);
            #endregion
        }

        // Tests ownership of the cloak, not whether it is the current one.
        if (cloakDic.ContainsKey("Red"))
        {
            #region 红色披风
            instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.HeroCloak], false);
            #endregion
        }

        // Card keys "01." to "08." map in order to the eight boss achievements; any other key is
        // ignored.
        foreach (var pair in cards) //一个卡牌被玩过就解锁对应成就
        {
            switch (pair.Key)
            {
                case "01.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.BreathOfDragon], false);
                    break;
                case "02.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.FootprintOfPoisonousBouquet], false);
                    break;
                case "03.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.BurningLizard], false);
                    break;
                case "04.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.ShadowOfSpider], false);
                    break;
                case "05.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.Buddha], false);
                    break;
                case "06.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.CollidingEachOther], false);
                    break;
                case "07.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.LightingAxe], false);
                    break;
                case "08.":
                    instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.DarkEnding], false);
                    break;
            }
        }

        if (animations.Count == 3)
        {
            #region 集齐3部动画
            instance.UnlockAchievement(m_Achievements[(int)Achievement.DreamAboutUs], false);
            #endregion
        }

        if (instance.Achieved_17)
        {
            #region 最大极限
            instance.UnlockAchievement(m_Achievements[(int)Achievement.MaximumLimit], false);
            #endregion
        }

        if (numberOfDeaths >= 1)
        {
            #region 死亡1次
            instance.UnlockAchievement(m_Achievements[(int)Achievement.FirstBlood], false);
            #endregion
        }

        if (numberOfDeaths >= 6)
        {
            #region 死亡6次
            instance.UnlockAchievement(m_Achievements[(int)Achievement.KeepAtIt], false);
            #endregion
        }

        if (instance.Achieved_20)
        {
            #region 被碰爆
            instance.UnlockAchievement(m_Achievements[(int)Achievement.CuriousCoincidence], false);
            #endregion
        }

        #region 最速通关
        // Unlocks ShortestClearance only when every visible chapter has a nonzero shortest time
        // and their sum is within the limit.
        CountAllTime();
        #endregion

        if (instance.Achieved_22)
        {
            #region 艾希
            instance.UnlockAchievement(m_Achievements[(int)Achievement.GamesLinkage1], false);
            #endregion
        }

        if (instance.Achieved_23)
        {
            #region 蜡烛人
            instance.UnlockAchievement(m_Achievements[(int)Achievement.GamesLinkage2], false);
            #endregion
        }

        if (instance.Achieved_24)
        {
            #region 巨人的肩膀
            instance.UnlockAchievement(m_Achievements[(int)Achievement.ShouldersOfGiants], false);
            #endregion
        }

        #region 清除全部小怪
        // Both monster checks return quietly unless every scene in Collections.mMonsterScenes has
        // been recorded.
        AllDie();
        #endregion

        #region 一个小怪也不杀
        AllAlive();
        #endregion

        if (instance.Achieved_27)
        {
            #region 3s内杀死大胖子
            instance.UnlockAchievement(m_Achievements[(int)Achievement.AngerOfLight], false);
            #endregion
        }

        if (shootBossTimes >= 3)
        {
            #region 弓箭射击boss超过3次
            instance.UnlockAchievement(m_Achievements[(int)Achievement.InvalidArrows], false);
            #endregion
        }

        // One scene whose playTime is at least IndulgeInDreamTime is enough. The break avoids
        // repeating the unlock for further qualifying scenes.
        foreach (var pair in ScenesInfosDic)
        {
            if (pair.Value.playTime >= IndulgeInDreamTime)
            {
                #region 沉迷梦境
                instance.UnlockAchievement(m_Achievements[(int)Achievement.IndulgeInDream], false);
                break;
                #endregion
            }
        }
        ;

        if (instance.Achieved_30)
        {
            #region 看完演职员表
            instance.UnlockAchievement(m_Achievements[(int)Achievement.WakeUp], false);
            #endregion
        }

        if (instance.Achieved_31 )
        {
            #region 以剑为钉
            instance.UnlockAchievement(m_Achievements[(int)Achievement.TakeSwordAsNail], false);
            #endregion
        }

        #endregion

        // Sends every achieved entry to Steam again, including ones that only came from Steam's
        // reply, so the raised m_bStoreStats commits them all together.
        foreach (var ach in m_Achievements)
        {
            if (ach.m_bAchieved == true)
            {
                instance.UnlockAchievement(ach, false);
            }
        }

        // The single save for the whole replay. The flag after it marks the replay as complete.
        HandleData.instance.SaveCollectionDataAsFile();
        initLocalAchievement = true;
    }
    #endregion

    /// <summary>
    /// Adds a new card title with value false and saves; repeated titles change nothing. The loop
    /// that follows returns as soon as any non-empty defined card title is still missing.
    /// </summary>
    public void AddElementInCards(string title)
    {
        if (instance.cards.ContainsKey(title) == false)
        {
            instance.cards.Add(title, false);
            HandleData.instance.SaveCollectionDataAsFile();

            // Boss achievements for cards come from the key mapping in InitUnlockAchievement, not
            // from this method.
            foreach (var card in Collections.mCardsDefinition.cards)
            {
                if (instance.cards.ContainsKey(card.title) == false && string.IsNullOrEmpty(card.title) == false)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Records a new cartoon title and saves. Once every non-empty title in the cartoon definitions
    /// is present, it unlocks PerfectMemory.
    /// </summary>
    public void AddElementInCartoons(string title)
    {
        if (instance.cartoons.ContainsKey(title) == false)
        {
            instance.cartoons.Add(title, false);
            HandleData.instance.SaveCollectionDataAsFile();

            // Any missing non-empty title ends the method. Empty titles in the definitions are
            // ignored, so they never block completion.
            foreach (var cartoon in Collections.mTreasureBoxDefinition.cartoons)
            {
                if (instance.cartoons.ContainsKey(cartoon.title) == false && string.IsNullOrEmpty(cartoon.title) == false)
                {
                    return;
                }
            }

            instance.UnlockAchievement(m_Achievements[(int)Achievement.PerfectMemory]);
        }
    }

    /// <summary>
    /// Records a new blood cell title and saves. When every non-empty defined blood cell title is
    /// present, it unlocks NeverFallDown; a title seen before changes nothing.
    /// </summary>
    public void IncreaseBloodCellNumber(string title)
    {
        if (instance.bloodCells.ContainsKey(title) == false)
        {
            instance.bloodCells.Add(title, false);
            HandleData.instance.SaveCollectionDataAsFile();

            //成就：收集全部血包
            foreach (var bloodCell in Collections.mTreasureBoxDefinition.BloodCells)
            {
                if (instance.bloodCells.ContainsKey(bloodCell.title) == false && string.IsNullOrEmpty(bloodCell.title) == false)
                {
                    return;
                }
            }

            instance.UnlockAchievement(m_Achievements[(int)Achievement.NeverFallDown]);
        }
    }

    /// <summary>
    /// Adds one use, saves, and marks stats for the next Steam push. From 1000 onward, every
    /// further call repeats the MessengerOfLight unlock; for example, going from 999 to 1000 is the
    /// first call that grants it.
    /// </summary>
    public void IncreaseLightSwordNumber()
    {
        usedLightSwordNumber++;
        HandleData.instance.SaveCollectionDataAsFile();
        m_bStoreStats = true;

        if (usedLightSwordNumber >= 1000)
        {
            //成就：累计消耗1000次光剑能量
            instance.UnlockAchievement(m_Achievements[(int)Achievement.MessengerOfLight]);
        }
    }

    /// <summary>
    /// 获取当前披风皮肤
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentCloakName()
    {
        // A null or empty name is replaced with "Blue" and written back, so callers always get a
        // usable name.
        if (string.IsNullOrEmpty(instance.currentCloakName))
        {
            instance.currentCloakName = "Blue";
        }
        return instance.currentCloakName;
    }

    /// <summary>
    /// 改变当前披风皮肤
    /// </summary>
    /// <param name="cloakName"></param>
    public static void ChangeCurrentCloakState(string cloakName)
    {
        // Records ownership first, so InitUnlockAchievement can later re-grant HeroCloak from
        // cloakDic even after the player switches away from Red.
        instance.AddInCloakDic(cloakName);
        instance.currentCloakName = cloakName;

        //成就：获取红披风
        if (instance.currentCloakName == "Red")
        {
            instance.UnlockAchievement(instance.m_Achievements[(int)Achievement.HeroCloak]);
        }

        HandleData.instance.SaveCollectionDataAsFile();
    }

    /// <summary>
    /// Only the key matters; the stored value is always false and is never read here.
    /// </summary>
    public void AddInCloakDic(string name)
    {
        if (cloakDic.ContainsKey(name) == false)
        {
            cloakDic.Add(name, false);
        }
    }

    /// <summary>
    /// Records a new animation title and saves. When every non-empty defined animation title is
    /// present, it unlocks DreamAboutUs.
    /// </summary>
    public void AddElementInAnimations(string name)
    {
        if (instance.animations.ContainsKey(name) == false)
        {
            instance.animations.Add(name, false);
            HandleData.instance.SaveCollectionDataAsFile();

            foreach (var animation in Collections.mAnimationDefinition.animations)
            {
                if (instance.animations.ContainsKey(animation.title) == false && string.IsNullOrEmpty(animation.title) == false)
                {
                    return;
                }
            }

            instance.UnlockAchievement(m_Achievements[(int)Achievement.DreamAboutUs]);
        }
    }

    /// <summary>
    /// Adds one death, saves, and marks stats for pushing. Each death from the first on repeats
    /// FirstBlood, and from the sixth on also KeepAtIt; for example, the 6th death triggers both
    /// unlocks.
    /// </summary>
    public void IncreaseNumberOfDeaths()
    {
        //判断死亡条件
        numberOfDeaths++;
        HandleData.instance.SaveCollectionDataAsFile();
        m_bStoreStats = true;

        if (numberOfDeaths >= 1)
        {
            //成就: 第一次死亡
            instance.UnlockAchievement(m_Achievements[(int)Achievement.FirstBlood]);
        }

        if (numberOfDeaths >= 6)
        {
            //成就: 死亡6次
            instance.UnlockAchievement(m_Achievements[(int)Achievement.KeepAtIt]);
        }
    }

    /// <summary>
    /// Recomputes allTime from scratch as the sum of shortestTime over visible chapters, only when
    /// all of them have been passed. Otherwise allTime keeps its previous value.
    /// </summary>
    public void CountAllTime()
    {
        if (JudgeAllLevelsIsPassed())
        {
            BuildSettings buildSettings = BuildSettingsLoader.LoadedSettings;
            // Reset before summing, so repeated calls do not add to the previous total.
            allTime = 0;
            foreach (ChapterDef chpaterDef in buildSettings.chapterDefinition.chapters)
            {
                if (chpaterDef.hidden)
                {
                    continue;
                }

                if (ScenesInfosDic.ContainsKey(chpaterDef.sceneName))
                {
                    allTime = allTime + (ScenesInfosDic[chpaterDef.sceneName].shortestTime);
                }
            }

            // Worked example: 8 visible chapters at 1500 each sum to 12000, which is within 14400,
            // so the achievement unlocks; at 1900 each the sum of 15200 does not.
            if (allTime <= ShortestClearanceTime)
            {
                //成就： 4小时内通关
                instance.UnlockAchievement(m_Achievements[(int)Achievement.ShortestClearance]);
            }
        }
    }

    /// <summary>
    /// Marks a scene's monsters as all killed, saves, and re-checks PurificationToSouls at once. A
    /// scene added twice keeps its single true entry.
    /// </summary>
    public void AddToLevelmonstersDic_Die(string sceneName)
    {
        if (!levelMonstersDic_Die.ContainsKey(sceneName))
        {
            levelMonstersDic_Die.Add(sceneName, true);
        }
        HandleData.instance.SaveCollectionDataAsFile();
        AllDie();
    }

    public void AllDie()
    {
        // Each required scene must be present; one missing name ends the check silently.
        foreach (var levelname in Collections.mMonsterScenes)
        {
            if (!levelMonstersDic_Die.ContainsKey(levelname))
            {
                return;
            }
        }

        // Every stored value must be true. Entries for scenes outside mMonsterScenes also count
        // here.
        foreach (var pair in levelMonstersDic_Die)
        {
            if (!pair.Value)
            {
                return;
            }
        }

        instance.UnlockAchievement(m_Achievements[(int)Achievement.PurificationToSouls]);
    }

    /// <summary>
    /// Same steps as the _Die variant, but for scenes left with every monster alive, checked
    /// through AllAlive.
    /// </summary>
    public void AddToLevelmonstersDic_Alive(string sceneName)
    {
        if (!levelMonstersDic_Alive.ContainsKey(sceneName))
        {
            levelMonstersDic_Alive.Add(sceneName, true);
        }
        HandleData.instance.SaveCollectionDataAsFile();
        AllAlive();
    }

    /// <summary>
    /// Mirrors AllDie against levelMonstersDic_Alive and grants CareAboutOrIgonre.
    /// </summary>
    public void AllAlive()
    {
        foreach (var levelname in Collections.mMonsterScenes)
        {
            if (!levelMonstersDic_Alive.ContainsKey(levelname))
            {
                return;
            }
        }

        foreach (var pair in levelMonstersDic_Alive)
        {
            if (!pair.Value)
            {
                return;
            }
        }

        instance.UnlockAchievement(m_Achievements[(int)Achievement.CareAboutOrIgonre]);
    }

    /// <summary>
    /// Adds one boss hit, saves, and marks stats for pushing. The third hit and every later one
    /// unlock InvalidArrows.
    /// </summary>
    public void IncreaseShootBossTimes()
    {
        shootBossTimes++;
        HandleData.instance.SaveCollectionDataAsFile();
        m_bStoreStats = true;
        

        if (shootBossTimes >= 3)
        {
            instance.UnlockAchievement(m_Achievements[(int)Achievement.InvalidArrows]);
        }
    }

    /// <summary>
    /// Grants IndulgeInDream once a scene time reaches IndulgeInDreamTime; for example, 3600
    /// qualifies and 3599.9 does not.
    /// </summary>
    public void Achievement29(float time)
    {
        // isIndulgeIn latches after the first success, so later long sessions skip the save and
        // the unlock.
        if (isIndulgeIn)
        {
            return;
        }

        if (time >= IndulgeInDreamTime)
        {
            isIndulgeIn = true;
            HandleData.instance.SaveCollectionDataAsFile();

            //成就：沉迷梦境
            instance.Achieved_29 = true;
            instance.UnlockAchievement(m_Achievements[(int)Achievement.IndulgeInDream]);
        }
    }

    /// <summary>
    /// One-shot: the first call latches isTakeSwordAsNail, saves, sets Achieved_31 and unlocks;
    /// later calls return immediately.
    /// </summary>
    public void TakeSwordAsNail()
    {
        if (isTakeSwordAsNail)
        {
            return;
        }
        else
        {
            isTakeSwordAsNail = true;
            HandleData.instance.SaveCollectionDataAsFile();

            instance.Achieved_31 = true;
            instance.UnlockAchievement(m_Achievements[(int)Achievement.TakeSwordAsNail]);
        }
    }

    /// <summary>
    /// Creates a scene's entry in both scenes and ScenesInfosDic together, with zeroed timings.
    /// Dictionary.Add throws on a duplicate key, so the scene must not already be in
    /// ScenesInfosDic.
    /// </summary>
    public void AddToScenes(string sceneName)
    {
        if (instance.scenes.ContainsKey(sceneName) == false)
        {
            instance.scenes.Add(sceneName, false);
            SceneInfos infos = new SceneInfos();
            // The new SceneInfos starts with shortestTime 0, so the scene counts as not passed in
            // JudgeAllLevelsIsPassed.
            instance.ScenesInfosDic.Add(sceneName, infos);
            HandleData.instance.SaveCollectionDataAsFile();
        }
    }

    /// <summary>
    /// Hands the active scene's result to the Timer component, creating the Timer object from the
    /// Resources prefab if none exists in the scene.
    /// </summary>
    public void SaveTime(bool isPassed)
    {

        // Looked up by name on every call, so a Timer object renamed or destroyed since the last
        // call is found or rebuilt again.
        timerObj = GameObject.Find(TimerStr);

        if (timerObj == null)
        {
            Debug.Log("不存在计时器...");
            //加载Timer预制体
            GameObject obj = Resources.Load<GameObject>(TimerStr);
            // Assumes a Timer prefab exists in a Resources folder; the clone is renamed to "Timer"
            // so the next lookup finds it.
            timerObj = GameObject.Instantiate(obj);

            Debug.Log("已创建计时器...");

            timerObj.name = TimerStr;
            // The recursive call now finds the object by name and continues to the component step,
            // so the recursion goes only one level deep.
            SaveTime(isPassed);
            return;
        }

        // An object named Timer without a Timer component ends the call without recording
        // anything.
        Timer timer = timerObj.GetComponent<Timer>();
        if (timer == null)
        {
            return;
        }

        timer.PassedScene(SceneManager.GetActiveScene().name, isPassed);
    }

    /// <summary>
    /// Zeroes playTime and lastTime for one scene and saves, but keeps shortestTime, so the scene
    /// still counts as passed. An unknown scene name does nothing.
    /// </summary>
    public void ClearTime(string sceneName)
    {
        foreach (var pair in ScenesInfosDic)
        {
            if (pair.Key == sceneName)
            {
                ScenesInfosDic[sceneName].playTime = 0;
                ScenesInfosDic[sceneName].lastTime = 0;
                HandleData.instance.SaveCollectionDataAsFile();
                break;
            }
        }
    }

    /// <summary>
    /// Copies the scene's current playTime into lastTime and saves; an unknown name does nothing.
    /// </summary>
    public void InitLastTime(string sceneName)
    {
        foreach (var pair in ScenesInfosDic)
        {
            if (pair.Key == sceneName)
            {
                ScenesInfosDic[sceneName].lastTime = ScenesInfosDic[sceneName].playTime;
                HandleData.instance.SaveCollectionDataAsFile();
                break;
            }
        }
    }

    /// <summary>
    /// True only if every non-hidden chapter has a ScenesInfosDic entry with a nonzero
    /// shortestTime. With no visible chapters the loop never runs and the result is true.
    /// </summary>
    public bool JudgeAllLevelsIsPassed()
    {
        BuildSettings buildSettings = BuildSettingsLoader.LoadedSettings;
        foreach (ChapterDef chpaterDef in buildSettings.chapterDefinition.chapters)
        {
            if (chpaterDef.hidden)
            {
                continue;
            }

            if (ScenesInfosDic.ContainsKey(chpaterDef.sceneName))
            {
                // A zero shortestTime means the scene was never passed.
                if (ScenesInfosDic[chpaterDef.sceneName].shortestTime == 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    //addTo
    public void AddElementInCartoons2(string title)
    {
        if (instance.cartoons2.ContainsKey(title) == false)
        {
            instance.cartoons2.Add(title, false);
            HandleData.instance.SaveCollectionDataAsFile();
        }
    }

    /// <summary>
    /// Empties cartoons2 and saves; the separate cartoons dictionary used for PerfectMemory is
    /// untouched.
    /// </summary>
    public void ClearCartoons2()
    {
        cartoons2.Clear();
        HandleData.instance.SaveCollectionDataAsFile();
    }

    /// <summary>
    /// Clearing bloodCells undoes collection progress, but an already achieved NeverFallDown stays
    /// achieved.
    /// </summary>
    public void ClearCartoons2AndBloodCells()
    {
        cartoons2.Clear();
        bloodCells.Clear();
        HandleData.instance.SaveCollectionDataAsFile();
    }

    //存档
    public void AddTo_saveFilesList(SaveFileInfos saveFileInfos)
    {
        // Two saves count as the same point when the scene names match and Unity's Vector3 ==
        // finds the positions approximately equal; in that case the new entry is dropped.
        for (int i = 0; i < instance.saveFilesList.Count; i++)
        {
            if (saveFileInfos.resurrectionPosition == instance.saveFilesList[i].resurrectionPosition &&
                saveFileInfos.currentScene==instance.saveFilesList[i].currentScene)
            {
                return;
            }
        }

        // Only the in-memory list changes here; nothing is written through HandleData.
        instance.saveFilesList.Add(saveFileInfos);

    }

    //test
    public void UnlockOneAchievement(int i)
    {
        // The index must lie within 0 to 30, or the array access throws.
        instance.UnlockAchievement(m_Achievements[i],true);
    }

    /// <summary>
    /// Unlocks every entry except FirstBlood and Platinum, each with its own save. Because
    /// FirstBlood is skipped, Platinum follows only if FirstBlood was already achieved.
    /// </summary>
    public void UnlockAllAchievements()
    {
        foreach (var ac in m_Achievements)
        {
            // Mixes a direct enum comparison with an int cast; both compare the same enum values.
            if (ac.m_eAchievementID == CollectionData.Achievement.FirstBlood||
                (int)ac.m_eAchievementID == (int)CollectionData.Achievement.Platinum)
            {
                continue;
            }else
            {
                instance.UnlockAchievement(m_Achievements[(int)ac.m_eAchievementID]);

                Debug.Log(ac.m_strName);
            }
        }
    }

    /// <summary>
    /// Clears all local flags and saves, then resets Steam stats and achievements and asks for them
    /// again. Counters, collections and Achieved_N latches are kept, so InitUnlockAchievement
    /// re-grants whatever they still satisfy once the reply arrives.
    /// </summary>
    public void ClearAchievements()
    {
        Debug.Log("清空成就");

        foreach (var ac in m_Achievements)
        {
            ac.m_bAchieved = false;
        }
        HandleData.instance.SaveCollectionDataAsFile();

        //从STEAM重新载入成就
        SteamUserStats.ResetAllStats(true);
        // The requested reply comes back through OnUserStatsReceived, which then replays local
        // progress.
        SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// Adds every missing non-empty card title with value true. It does not save, so the change
    /// reaches disk with the next save triggered elsewhere.
    /// </summary>
    public void UnlockAllCards()
    {
        foreach (var card in Collections.mCardsDefinition.cards)
        {
            if (instance.cards.ContainsKey(card.title) == false && string.IsNullOrEmpty(card.title) == false)
            {
                instance.cards.Add(card.title, true);
            }
        }
    }

    /// <summary>
    /// Fills cartoons from the definitions without saving or unlocking. PerfectMemory then depends
    /// on the count check in InitUnlockAchievement.
    /// </summary>
    public void UnlockAllCartoons()
    {
        foreach (var cartoon in Collections.mTreasureBoxDefinition.cartoons)
        {
            if (instance.cartoons.ContainsKey(cartoon.title) == false && string.IsNullOrEmpty(cartoon.title) == false)
            {
                instance.cartoons.Add(cartoon.title, true);
            }
        }
    }

    /// <summary>
    /// Fills animations from the definitions without saving; DreamAboutUs follows only if
    /// InitUnlockAchievement later sees exactly 3 entries.
    /// </summary>
    public void UnlockAllAnimations()
    {
        foreach (var animation in Collections.mAnimationDefinition.animations)
        {
            if (instance.animations.ContainsKey(animation.title) == false && string.IsNullOrEmpty(animation.title) == false)
            {
                instance.animations.Add(animation.title, true);
            }
        }
    }

    /// <summary>
    /// Marks every visible chapter as passed with the same play time, except the one at position
    /// parDex in GetAllGameChapers. An out-of-range parDex leaves no chapter out; for example, with
    /// 8 chapters and parDex 2, chapters 0, 1 and 3 to 7 are passed.
    /// </summary>
    public void onlyOneLevelUnpassed(int parDex,float perLevelPassTime = 10f)
    {
        var scenes = GetAllGameChapers();
        int index = 0;
        foreach (var sceneStr in scenes)
        {
            // index advances on both paths, so it always equals the chapter's position in the
            // list.
            if (index == parDex) //只留总关数里面 对应的关卡index的强制不通关
            {
                index++;
                continue;
            }

            #region 适应最速
            // Assumes a GameObject named Timer already exists, for example one created earlier by
            // SaveTime.
            GameObject timerObj;
            timerObj = GameObject.Find("Timer");
            Timer timer = timerObj.GetComponent<Timer>();
            // Sets the static Timer.playTime before each PassedScene call, so every chapter
            // records perLevelPassTime.
            Timer.playTime = perLevelPassTime;
            timer.PassedScene(sceneStr, true);
            #endregion
            index++;
        }

        

    }

    /// <summary>
    /// Fills cartoons and bloodCells from the definitions, leaving out the one title of each kind
    /// given. Nothing is saved and nothing is unlocked here.
    /// </summary>
    public void onlyOneCartoonAndOneBloodLocked(string parCartoonTitle,string parBloodTitle)
    {
        foreach (var cartoon in Collections.mTreasureBoxDefinition.cartoons)
        {
            if ( cartoon.title == parCartoonTitle)
            {
                continue;
            }
            if (instance.cartoons.ContainsKey(cartoon.title) == false && string.IsNullOrEmpty(cartoon.title) == false)
            {
                instance.cartoons.Add(cartoon.title, true);
            }
        }
        
        foreach (var blood in Collections.mTreasureBoxDefinition.BloodCells)
        {
            if (blood.title == parBloodTitle)
            {
                continue;
            }
            if (instance.bloodCells.ContainsKey(blood.title) == false && string.IsNullOrEmpty(blood.title) == false)
            {
                instance.bloodCells.Add(blood.title, true);
            }
        }
    }

    /// <summary>
    /// Calls IncreaseLightSwordNumber once per unit, so each unit also writes the save; for
    /// example, 1000 units from zero write 1000 saves and reach the MessengerOfLight threshold.
    /// </summary>
    public void AddUsedLightSwordNumber(int parNumber)
    {
        // A zero or negative parNumber skips the loop and changes nothing.
        for (int i = 0; i < parNumber; i++)
        {
            instance.IncreaseLightSwordNumber();
        }
    }

    //获取游戏关卡数
    public List<string> GetAllGameChapers()
    {
        List<string> tempList = new List<string>();

        BuildSettings buildSettings = BuildSettingsLoader.LoadedSettings;
        // Keeps definition order and skips hidden chapters, the same filter JudgeAllLevelsIsPassed
        // and CountAllTime use, so a position in this list identifies the same chapter there.
        foreach (ChapterDef chpaterDef in buildSettings.chapterDefinition.chapters)
        {
            if (chpaterDef.hidden == true)
            {
                continue;
            }
            tempList.Add(chpaterDef.sceneName);
        }
        return tempList;
    }

    /// <summary>
    /// Marks every visible chapter except position parNumber as cleared of monsters. AllDie checks
    /// Collections.mMonsterScenes, so the result depends on how that list matches these chapter
    /// names.
    /// </summary>
    public void onlyOneLevelMonstersAlive(int parNumber)
    {
        var scenes = GetAllGameChapers();
        int index = 0;
        foreach (var sceneStr in scenes)
        {

            if (index == parNumber) //只留总关数里面 对应的关卡index的强制不通关
            {
                index++;
                continue;
            }
            
            // Each call saves and re-runs AllDie, so the achievement can unlock during the loop.
            instance.AddToLevelmonstersDic_Die(sceneStr);

            index++;
        }
    }
    /// <summary>
    /// The counterpart of the method above: marks every other visible chapter as left with all
    /// monsters alive, checking AllAlive after each one.
    /// </summary>
    public void onlyOneLevelMonstersDie(int parNumber)
    {
        var scenes = GetAllGameChapers();
        int index = 0;
        foreach (var sceneStr in scenes)
        {
            if ( index == parNumber) //只留总关数里面 对应的关卡index的强制不通关
            {
                index++;
                continue;
            }

            // Like the _Die path, each call saves and re-checks CareAboutOrIgonre.
            instance.AddToLevelmonstersDic_Alive(sceneStr);

            index ++;
        }
    }

    #endregion
}

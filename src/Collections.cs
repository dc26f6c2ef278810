/*
 * Awake copies the inspector-assigned definition assets and scene-name lists into static fields,
 * so other scripts such as CartoonsController can read them without holding a reference to this
 * component. The static fields stay null until this Awake runs. Assignment shares the same array
 * and asset references rather than copying them. Start and Update are empty.
 */
using UnityEngine;

using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 该脚本挂载在Assets/Resources/Const.prefab的子对象Const下
/// </summary>
public class Collections : MonoBehaviour
{
    [Header("漫画和血")]
    public TreasureBoxDefinition treasureBoxDefinition;
    public static TreasureBoxDefinition mTreasureBoxDefinition;

    [Header("动画")]
    [Space(5)]
    public AnimationsDefinition animationDefinition;
    public static AnimationsDefinition mAnimationDefinition;

    [Header("卡片")]
    [Space(5)]
    public CardsDefinition cardsDefinition;
    public static CardsDefinition mCardsDefinition;

    [Header("存档背景图")]
    [Space(40)]
    public FileButtonBgsDefinition fileButtonBgsDefinition;
    public static FileButtonBgsDefinition mFileButtonBgsDefinition;

    [Header("场景分类")]

    [Space(20)]
    [Header("普通解密关卡")]
    [Space(8)]
    public string[] ordinaryScenes;
    public static string[] mOrdinaryScenes;

    [Header("Boss关卡")]
    public string[] bossScenes;
    public static string[] mBossScenes;

    [Header("有怪的关卡")]
    public string[] monsterScenes;
    public static string[] mMonsterScenes;


    void Awake()
    {
        mTreasureBoxDefinition = treasureBoxDefinition;
        mAnimationDefinition = animationDefinition;
        mFileButtonBgsDefinition = fileButtonBgsDefinition;
        mCardsDefinition = cardsDefinition;

        mOrdinaryScenes = ordinaryScenes;
        mBossScenes = bossScenes;
        mMonsterScenes = monsterScenes;
    }

    void Start()
    {

    }

    void Update()
    {

    }

}

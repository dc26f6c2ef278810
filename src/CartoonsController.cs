/*
 * Fills and shows the pickup dialog for a comic page, a blood cell or a card, chosen by a type
 * code and matched by title. Each call first hides every section. On the first call it also copies
 * the definitions published by Collections into arrays. It then enables one section and writes
 * that entry's sprite, title and localized text. Matched entries are recorded in CollectionData
 * after PrepareCollectionData has made sure the data singletons exist and the save file has been
 * read. Update plays the pickup sound once per enable for non-card dialogs. OnDisable hides the
 * sections, restores the status UI after a card, and loads the next scene when a card was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using Rewired;
using System.Linq;

/// <summary>
/// 当此脚本挂载到“漫画对话框”游戏对象，这个脚本控制“漫画对话框”和“血量对话框”中的游戏对象的显示和隐藏，
/// 当挂载到游戏对象“卡片对话框”上，脚本控制“卡片对话框”和“血量对话框”中的游戏对象的显示和隐藏。
/// </summary>
public class CartoonsController : MonoBehaviour
{
    public GameObject line;
    public GameObject FX_Card;
    public GameObject FX_Cartoon;

    [Header("漫画")]
    public GameObject Cartoon;
    public Image CartoonImage;
    public Text title;
    public Text cratoonContent;

    [Header("血块")]
    public GameObject HP;
    public Text contentHP;
    public ShowBloodIncrease showBloodIncrease;

    [Header("卡片")]
    public GameObject Card;
    public Image CardImage;
    public Text cardContent;
    private bool loadNextScene;

    [Header("Player和Boss的状态UI")]
    public GameObject PlayerStatus;
    public GameObject BossStatus;

    private TreasureBoxDefinition treasureBoxDefinition;

    private CartoonInfos[] CartoonInfosArray;
    private BloodCellInfos[] BloodCellInfosArray;

    private CardsDefinition cardsDefinition;
    private CardInfos[] CardInfosArray;

    public static CartoonsController instance;
    private PickUpDialogController pickUpDialogController;

    private bool isPlayAudio;
    private bool isCard;

    /// <summary>
    /// dialogType 0 is a comic, 1 a blood cell and 2 a card; any other value leaves every section
    /// hidden. An empty or unmatched title still shows the chosen section, but the texts and
    /// sprites keep their previous values.
    /// </summary>
    public void ChangePickUpDialogShow(string mTitle, int dialogType)
    {
        //全关

        line.SetActive(false);

        Cartoon.SetActive(false);
        title.gameObject.SetActive(false);
        cratoonContent.gameObject.SetActive(false);

        HP.SetActive(false);
        contentHP.gameObject.SetActive(false);
        showBloodIncrease.gameObject.SetActive(false);

        Card.SetActive(false);
        cardContent.gameObject.SetActive(false);
        isCard = false;

        loadNextScene = false;

        if (pickUpDialogController == null)
        {
            pickUpDialogController = GetComponent<PickUpDialogController>();
        }

        // toArray starts true and is cleared below, so the arrays are built only once per
        // component instance and later changes to the definitions are not picked up. If
        // Collections has not published a definition, the field this component already holds is
        // used.
        if (toArray)
        {
            if (Collections.mTreasureBoxDefinition != null)
            {
                treasureBoxDefinition = Collections.mTreasureBoxDefinition;
            }

            CartoonInfosArray = treasureBoxDefinition.cartoons.ToArray();
            BloodCellInfosArray = treasureBoxDefinition.BloodCells.ToArray();

            if (Collections.mCardsDefinition != null)
            {
                cardsDefinition = Collections.mCardsDefinition;
            }

            CardInfosArray = cardsDefinition.cards.ToArray();

            toArray = false;
        }

        //根据dialogType判断显示漫画对话框还是血量对话框
        if (dialogType == 0) //漫画
        {
            Cartoon.SetActive(true);
            HP.SetActive(false);
            FX_Cartoon.SetActive(true);

            line.SetActive(true);

            Cartoon.SetActive(true);
            title.gameObject.SetActive(true);
            cratoonContent.gameObject.SetActive(true);

            for (int i = 0; i < CartoonInfosArray.Length; i++)
            {
                // The loop does not stop at the first match, so when titles repeat, every match is
                // applied in order and the last one's sprite and text remain. Carriage returns are
                // stripped before the text goes to the localization component.
                if (CartoonInfosArray[i].title == mTitle && !string.IsNullOrEmpty(mTitle))
                {
                    CartoonImage.sprite = CartoonInfosArray[i].sprite;
                    title.text = CartoonInfosArray[i].title;
                    // Comics and cards use an orange-yellow title tint (red 1, green 0.706, blue
                    // 0); blood cells use green.
                    title.color = new Color(1f, 0.706f, 0, 1);
                    cratoonContent.GetComponent<I18NUI>().setText(CartoonInfosArray[i].content.Replace("\r", string.Empty));

                    PrepareCollectionData();

                    CollectionData.instance.AddElementInCartoons(CartoonInfosArray[i].title);
                    CollectionData.instance.AddElementInCartoons2(CartoonInfosArray[i].title);
                }
            }
        }
        else if (dialogType == 1) //血块
        {
            line.SetActive(true);

            HP.SetActive(true);
            contentHP.gameObject.SetActive(true);
            showBloodIncrease.gameObject.SetActive(true);

            for (int i = 0; i < BloodCellInfosArray.Length; i++)
            {
                if (BloodCellInfosArray[i].title == mTitle && !string.IsNullOrEmpty(mTitle))
                {
                    title.text = BloodCellInfosArray[i].title;
                    title.color = Color.green;
                    contentHP.GetComponent<I18NUI>().setText(BloodCellInfosArray[i].content.Replace("\r", string.Empty));

                    PrepareCollectionData();

                    // A blood cell already in the collection returns here, which skips the health
                    // animation and ends the loop. A new cell starts the slot animation, whose
                    // Delay step calls IncreaseBloodCellNumber.
                    if (CollectionData.instance.bloodCells.ContainsKey(BloodCellInfosArray[i].title))
                    {
                        Debug.Log("重复收集过的血块不会加血...");
                        return;
                    }
                    else
                    {
                        showBloodIncrease.JudgeMoveWhichCell(BloodCellInfosArray[i].title);
                    }
                }
            }
        }
        else if (dialogType == 2) //卡片
        {
            // isCard stops Update from playing the pickup sound and makes OnDisable restore the
            // status bars hidden just below.
            isCard = true;

            FX_Card.SetActive(true);

            Card.SetActive(true);
            cardContent.gameObject.SetActive(true);

            PlayerStatus.SetActive(false);
            BossStatus.SetActive(false);

            for (int i = 0; i < CardInfosArray.Length; i++)
            {
                if (CardInfosArray[i].title == mTitle && !string.IsNullOrEmpty(mTitle))
                {
                    CardImage.sprite = CardInfosArray[i].sprite;
                    title.text = CardInfosArray[i].title;
                    title.color = new Color(1f, 0.706f, 0, 1);
                    cardContent.GetComponent<I18NUI>().setText(CardInfosArray[i].content.Replace("\r", string.Empty));

                    PrepareCollectionData();

                    CollectionData.instance.AddElementInCards(CardInfosArray[i].title);

                    // This is set only when a card title matched, and OnDisable then loads the
                    // next scene.
                    loadNextScene = true;
                }
            }
        }
    }

    /// <summary>
    /// Makes sure the data singletons exist when a pickup is reached before they are set up, and
    /// reads the saved collection data from file once before the first new entry is added.
    /// </summary>
    void PrepareCollectionData()
    {
        if (Data.instance == null)
        {
            Data.instance = new Data();
        }

        if (AllDataStores.instance == null)
        {
            AllDataStores.instance = new AllDataStores();
        }

        if (HandleData.instance == null)
        {
            HandleData.instance = new HandleData();
        }

        if (CollectionData.instance == null)
        {
            CollectionData.instance = new CollectionData();
        }

        // Clearing the flag means the save file is read at most once, for as long as the flag
        // stays false.
        if (HandleData.instance.canReadFileToData)
        {
            HandleData.instance.ReadFileToCollectionData();
            HandleData.instance.canReadFileToData = false;
        }
    }

    void OnEnable()
    {
        // Resetting the flag makes each opening of the dialog play the pickup sound once.
        isPlayAudio = false;
    }

    private bool toArray = true;
    void Update()
    {
        if (!isPlayAudio && !isCard)
        {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.PickUpDialogStr);

            isPlayAudio = true;
        }
    }

    void OnDisable()
    {
        if (isCard)
        {
            PlayerStatus.SetActive(true);
            BossStatus.SetActive(true);
        }

        FX_Card.SetActive(false);
        FX_Cartoon.SetActive(false);

        Cartoon.SetActive(false);
        HP.SetActive(false);
        Card.SetActive(false);

        // The scene loads only when the dialog closes, so the card stays on screen until it is
        // dismissed. The current scene's name is passed to the loader.
        if (loadNextScene)
        {
            Const.loadNextScene(SceneManager.GetActiveScene().name);
        }
    }
}

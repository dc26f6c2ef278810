using MELVILIX;
using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Fills the collection gallery from the unlocked entries in CollectionData and lights red points
/// for entries not yet seen.
/// </summary>
public class InitCollectionsWindow : MonoBehaviour
{
    public GameObject collectionButtonRedPoint;

    #region 漫画
    private CartoonInfos[] CartoonInfosArray;
    [Header ("所有的漫画图片的父物体")]
    public Transform parentCartoons;
    private Button[] cartoonButtons;

    [Header ("控制漫画界面的操作的脚本")]
    public MoveScrollbar moveScrollbar;

    [Header ("漫画的AllRedPoints")]
    public AllRedPoints cartoonsAllRedPoints;
    [Header ("漫画按钮的红点")] 
    public GameObject cartoonButtonRedPoints;
    #endregion

    #region 卡片
    private CardInfos[] CardInfosArray;
    [Header ("所有的卡片的父物体")]
    public Transform parentCards;
    private Button[] cardButtons;
    [Header ("卡片的AllRedPoints")]
    public AllRedPoints cardsAllRedPoints;
    [Header ("卡片按钮的红点")]
    public GameObject cardButtonRedPoints;
    #endregion

    #region 动画图片
    private AnimationsInfos[] AnimationsInfosArray;
    [Header ("所有的动画图片的父物体")]
    public Transform parentAnimations;
    private Button[] animationButtons;
    [Header ("动画的AllRedPoints")]
    public AllRedPoints animationsAllRedPoints;
    [Header ("动画按钮的红点")] 
    public GameObject animationButtonRedPoints;
    #endregion



    /// <summary>
    /// All red points start hidden so that only the Init calls below can turn them on.
    /// </summary>
    private void Awake ()
    {
        this.collectionButtonRedPoint.SetActive (false);
        this.cartoonButtonRedPoints.SetActive (false);
        for (int i = 0; i < this.cartoonsAllRedPoints.redPoints.Length; i++)
        {
            this.cartoonsAllRedPoints.redPoints[i].gameObject.SetActive (false);
        }
        this.cardButtonRedPoints.SetActive (false);
        for (int i = 0; i < this.cardsAllRedPoints.redPoints.Length; i++)
        {
            this.cardsAllRedPoints.redPoints[i].gameObject.SetActive (false);
        }

        this.animationButtonRedPoints.SetActive (false);
        for (int i = 0; i < this.animationsAllRedPoints.redPoints.Length; i++)
        {
            this.animationsAllRedPoints.redPoints[i].gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Button order under parentCartoons must match the order of cartoons in the definition,
    /// because index j links the two.
    /// </summary>
    public void InitCartoons ()
    {
        this.CartoonInfosArray = Collections.mTreasureBoxDefinition.cartoons.ToArray ();
        this.cartoonButtons = this.parentCartoons.GetComponentsInChildren <Button>();
        for (int i = 0; i < this.cartoonButtons.Length; i++)
        {
            // Clears every label first, so buttons for locked entries stay blank.
            this.cartoonButtons[i].GetComponentInChildren<Text> ().text = string.Empty;
        }

        // Matching is by title, so a renamed title in the definition stops an unlocked entry from
        // showing.
        foreach (var cartoonInfo in CollectionData.instance.cartoons)
        {
            for (int j = 0; j < this.CartoonInfosArray.Length; j++)
            {
                if (this.CartoonInfosArray[j].title == cartoonInfo.Key)
                {
                    // Definitions beyond the number of buttons are skipped rather than indexed out
                    // of range.
                    if (j > this.cartoonButtons.Length - 1) continue; //预留的，但是还不够
                    Image cartoonImage = this.cartoonButtons[j].GetComponent<Image> ();
                    cartoonImage.color = Color.white;
                    cartoonImage.sprite = this.CartoonInfosArray[j].sprite;
                    this.cartoonButtons[j].GetComponentInChildren<I18NUI> ().setText (this.CartoonInfosArray[j].title);
                    cartoonImage.transform.Find ("Content").GetComponent <Text>().text = this.CartoonInfosArray[j].content;
                    cartoonImage.type = Image.Type.Simple;
                    cartoonImage.preserveAspect = true;
                    cartoonButtons[j].colors = new ColorBlock() { normalColor = Color.gray, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1};

                    // Entries past the red point array still get their image but no red point.
                    if (j > this.cartoonsAllRedPoints.redPoints.Length - 1) continue;
                    // A false value means unlocked but not yet viewed.
                    if (!cartoonInfo.Value)
                    {
                        this.cartoonsAllRedPoints.redPoints[j].gameObject.SetActive (true);
                        this.cartoonButtonRedPoints.SetActive (true);
                        this.collectionButtonRedPoint.SetActive (true);
                    }
                    else
                    {
                        this.cartoonsAllRedPoints.redPoints[j].gameObject.SetActive (false);
                    }
                }
            }
        }
        // Runs after the buttons are filled so the scrollbar sees the final content.
        this.moveScrollbar.InitMoveScrollbar ();
    }

    /// <summary>
    /// Same index pairing as InitCartoons, but animation buttons have no Content text child.
    /// </summary>
    public void InitAnimations ()
    {
        this.AnimationsInfosArray = Collections.mAnimationDefinition.animations.ToArray ();
        this.animationButtons = this.parentAnimations.GetComponentsInChildren <Button>();
        for (int i = 0; i < this.animationButtons.Length; i++)
        {
            this.animationButtons[i].GetComponentInChildren<Text> ().text = "";
        }

        foreach (var animationInfo in CollectionData.instance.animations)
        {
            for (int j = 0; j < this.AnimationsInfosArray.Length; j++)
            {
                if (this.AnimationsInfosArray[j].title == animationInfo.Key)
                {
                    if (j > this.animationButtons.Length - 1) continue; //预留的，但是还不够
                    Image animationImage = this.animationButtons[j].GetComponent<Image> ();
                    animationImage.color = Color.white;
                    animationImage.sprite = this.AnimationsInfosArray[j].sprite;
                    this.animationButtons[j].GetComponentInChildren<I18NUI> ().setText (this.AnimationsInfosArray[j].title);
                    animationImage.type = Image.Type.Simple;
                    animationImage.preserveAspect = true;
                    animationButtons[j].colors = new ColorBlock() { normalColor = Color.gray, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1};

                    if (j > this.animationsAllRedPoints.redPoints.Length - 1) continue;
                    if (!animationInfo.Value)
                    {
                        this.animationsAllRedPoints.redPoints[j].gameObject.SetActive (true);
                        this.animationButtonRedPoints.SetActive (true);
                        this.collectionButtonRedPoint.SetActive (true);
                    }
                    else
                    {
                        this.animationsAllRedPoints.redPoints[j].gameObject.SetActive (false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same index pairing as InitCartoons, including the Content child lookup on each card button.
    /// </summary>
    public void InitCards ()
    {
        this.CardInfosArray = Collections.mCardsDefinition.cards.ToArray ();
        this.cardButtons = this.parentCards.GetComponentsInChildren <Button>();
        for (int i = 0; i < this.cardButtons.Length; i++)
        {
            this.cardButtons[i].GetComponentInChildren<Text> ().text = string.Empty;
        }

        foreach (var cardInfo in CollectionData.instance.cards)
        {
            for (int j = 0; j < this.CardInfosArray.Length; j++)
            {
                if (this.CardInfosArray[j].title == cardInfo.Key)
                {
                    if (j > this.cardButtons.Length - 1) continue; //预留的，但是还不够
                    Image cardImage = this.cardButtons[j].GetComponent <Image>();
                    cardImage.color = Color.white;
                    cardImage.sprite = this.CardInfosArray[j].sprite;
                    this.cardButtons[j].GetComponentInChildren<I18NUI> ().setText (this.CardInfosArray[j].title);
                    cardImage.transform.Find ("Content").GetComponent <Text>().text = this.CardInfosArray[j].content;
                    cardImage.type = Image.Type.Simple;
                    cardImage.preserveAspect = true;
                    cardButtons[j].colors = new ColorBlock() { normalColor = Color.gray, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1};

                    if (j > this.cardsAllRedPoints.redPoints.Length - 1) continue;
                    if (!cardInfo.Value)
                    {
                        this.cardsAllRedPoints.redPoints[j].gameObject.SetActive (true);
                        this.cardButtonRedPoints.SetActive (true);
                        this.collectionButtonRedPoint.SetActive (true);
                    }
                    else
                    {
                        this.cardsAllRedPoints.redPoints[j].gameObject.SetActive (false);
                    }
                }
            }
        }
    }

}

/*
 * Runs a credits screen: a scrollbar slides from 1 down to 0 over rollTime seconds and unlocks an
 * achievement at the end, while two background images cross-fade and get a new random sprite each
 * time one has faded out. In timed mode, each finished fade-out has iTween call SetSprite, which
 * starts the opposite fade, so the two images keep alternating on their own. In music mode,
 * SetSprite only records in i which fade comes next, and Wwise music-grid callbacks or SwitchBg
 * start it. The end of the Wwise event leaves the credits, either by changing scene or by closing
 * a menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CreditsBgController : MonoBehaviour
{
    [Header("演职员表")]
    public CreditsDefinition creditsDefinition;
    public Image bg1;
    public Image bg2;
    /// <summary>
    /// Holds the index last picked by NumberIncrease, which names the sprite to load.
    /// </summary>
    public int number ;//背景图数量
    string cancelStr = "Cancel";
    /// <summary>
    /// Exclusive upper bound for Random.Range, so sprite indices run from 1 to 59.
    /// </summary>
    int max = 60;
    string leftParentheses = "(";
    string rightParentheses = ")";
    public Scrollbar scrollbar;
    public float rollTime; //滚动速度
    float step;
    bool scrollbarValueTo1;
    bool loadMainMenu;
    public float duration;
    public float changeTime;
    public bool changeBgAccordingToMusic;
    /// <summary>
    /// Next fade in music mode: 1 runs ToTransparent_01, 2 runs ToTransparent_02, and any other
    /// value does nothing.
    /// </summary>
    int i;
    string Bg1Str = "Bg1";
    string Bg2Str = "Bg2";
    public string skyWalkerMainMenuStr = "SkyWalkerMainMenu";
    public string epilogueStr = "Epilogue";
    bool canUnlock;
    void Awake()
    {
    }
    private void OnEnable()
    {
        canUnlock = true;
        scrollbarValueTo1 = true;
        // Fraction of the scroll range to cover per second, so the scroll takes rollTime seconds;
        // for example, rollTime 120 gives a step of about 0.0083.
        step = 1 / rollTime;
        // Both images get a fresh sprite on every enable; outside music mode, each of these calls
        // also starts a cross-fade through SetSprite.
        SetSprite(bg1);
        SetSprite(bg2);
    }
    private void Start()
    {
        // Timed mode starts the cycle by fading bg1 out and bg2 in; music mode sets i to 2, so the
        // first grid beat fades bg2 out and bg1 in.
        if (!changeBgAccordingToMusic)
        {
            i = 0;
            ToTransparent_01();
        }
        else
        {
            i = 2;
        }
    }
    private void Update()
    {
        // The scrollbar is set to the top once, on the first frame after each enable.
        if(scrollbarValueTo1)
        {
            scrollbar.value = 1;
            scrollbarValueTo1 = false;
        }
        if (scrollbar.value > 0)
        {
            scrollbar.value -= step * Time.deltaTime;
        }
        // canUnlock limits the achievement to once per enable; OnEnable resets it.
        if (scrollbar.value <= 0 && canUnlock)
        {
            CollectionData.Achievements(CollectionData.Achievement.WakeUp);
            canUnlock = false;
        }
    }
    /// <summary>
    /// Previous pick, so that two consecutive picks never repeat.
    /// </summary>
    int last;
    /// <summary>
    /// Fades mObj to alpha 0 after mDuration seconds, over mChangeTime seconds. iTween then calls
    /// SetSprite(mImage) on this object, which is what keeps the timed cycle going.
    /// </summary>
    public void ChangeToTransparent(GameObject mObj,float mDuration,float mChangeTime,Image mImage)
    {
      
        Hashtable table = new Hashtable();
        table.Add("alpha", 0);
        table.Add("amount", 0);
        table.Add("includechildren", true);
        table.Add("namedcolorvalue", iTween.NamedValueColor._Color);
        table.Add("time", mChangeTime);
        table.Add("delay", mDuration);
        table.Add("easeType", iTween.EaseType.easeInOutExpo);
        table.Add("loopType", iTween.LoopType.none);
        table.Add("oncomplete", "SetSprite");
        table.Add("oncompleteparams", mImage);
        table.Add("oncompletetarget", this.gameObject);
        iTween.FadeTo(mObj, table);
    }
    /// <summary>
    /// Same fade but to alpha 1 and with no completion callback, so only the fade-out side drives
    /// the next step.
    /// </summary>
    public void ChangeToOpaque(GameObject mObj, float mDuration, float mChangeTime)
    {
        Hashtable table = new Hashtable();
        table.Add("alpha", 1);
        table.Add("amount", 1);
        table.Add("includechildren", true);
        table.Add("namedcolorvalue", iTween.NamedValueColor._Color);
        table.Add("time", mChangeTime);
        table.Add("delay", mDuration);
        table.Add("easeType", iTween.EaseType.easeInOutExpo);
        table.Add("loopType", iTween.LoopType.none);
        iTween.FadeTo(mObj, table);
    }
    /// <summary>
    /// Picks an index from 1 to 59 and re-rolls recursively while it equals the previous pick.
    /// </summary>
    public void NumberIncrease()
    {
        number = Random.Range(1, max);
        if (number == last)
        {
            NumberIncrease();
        }
        last = number;
    }
    public void SetSprite(Image mImage)
    {
        NumberIncrease();
        // For example, number 7 loads the Resources sprite named "(7)".
        mImage.sprite = Resources.Load<Sprite>(leftParentheses + number + rightParentheses);
        if (!changeBgAccordingToMusic)
        {
            // The image's GameObject name decides the next step: after bg1 is refilled, bg2 fades
            // out and bg1 fades in, and the reverse after bg2 is refilled.
            if (mImage.name == Bg1Str)
            {
                ToTransparent_02();
            }

            else if (mImage.name == Bg2Str)
            {
                ToTransparent_01();
            }
        }
        else
        {
            // In music mode the fade is only scheduled: a refilled bg1 sets i to 2 (show bg1), and
            // a refilled bg2 sets i to 1 (show bg2).
            if (mImage.name == Bg1Str)
            {
                i = 2;
            }
            else if (mImage.name == Bg2Str)
            {
                i = 1;
            }
        }
    }
    public void ToTransparent_01()
    {

        ChangeToTransparent(bg1.gameObject, duration, changeTime, bg1);
        ChangeToOpaque(bg2.gameObject, duration, changeTime);
    }
    public void ToTransparent_02()
    {

        ChangeToTransparent(bg2.gameObject, duration, changeTime, bg2);
        ChangeToOpaque(bg1.gameObject, duration, changeTime);
    }
    public void AkEventCallbackHandler(AkEventCallbackMsg msg)
    {
        switch (msg.type)
        {
            // End of the Wwise event. With the old menu, this returns to the options in the main
            // menu scene, or loads the main menu from the epilogue. With the new menu, it closes
            // the production-team window.
            case AkCallbackType.AK_EndOfEvent:
                if (!GameUI.instance.useNewPauseMenu)
                {
                    Scene scene = SceneManager.GetActiveScene();
                    if (scene.name == skyWalkerMainMenuStr)
                    {
                        MainMenuController mainMenu = FindObjectOfType<MainMenuController>();
                        mainMenu.back_options();
                    }
                    else if (SceneManager.GetActiveScene().name == epilogueStr)
                    {
                        Const.director.loadScene(skyWalkerMainMenuStr);
                    }
                }
                else
                {
                    MenuManager.instance.closeProductionTeamWindow();
                }
                Debug.Log("AkCallbackType 事件结束");
                break;
            case AkCallbackType.AK_Marker:
                AkMarkerCallbackInfo eventCallbackInfo1 = msg.info as AkMarkerCallbackInfo;
                Debug.Log("AkCallbackType wav标记（字幕） " + eventCallbackInfo1.strLabel);
                break;
            // Each music grid beat starts the fade that i points to.
            case AkCallbackType.AK_MusicSyncGrid:
                if (i == 1)
                {
                    ToTransparent_01();
                }
                else if (i == 2)
                {
                    ToTransparent_02();
                }
                Debug.Log("AkCallbackType 音乐网格");
                break;
        }
    }
    public void ReturnMainMenu()
    {
        Const.director.loadScene(skyWalkerMainMenuStr);
    }
    /// <summary>
    /// Starts the scheduled fade by hand, the same way the grid callback does.
    /// </summary>
    public void SwitchBg()
    {
        if (i == 1)
        {
            ToTransparent_01();
        }
        else if (i == 2)
        {
            ToTransparent_02();
        }
    }
}

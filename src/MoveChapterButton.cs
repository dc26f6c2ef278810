/*
 * Drives a sideways chapter carousel: one chapter button sits enlarged in the centre, the others
 * are shrunk and stacked on either side, and a marker dot shows the current chapter in a row of
 * generated dots. Start collects the child buttons, builds one dot per button and measures the
 * spacing that every move reuses. The move methods tween the outgoing and incoming buttons with
 * iTween, lock input through canClick and canMove, and update currentButton at once. The iTween
 * completion callback then moves the marker, sets the arrows, selects the new button and unlocks
 * input. The _02 variants jump several chapters and then snap the rest into place.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveChapterButton : MonoBehaviour
{
    public Button[] buttons;//章节按钮
    public Button[] points;//章节圆点
    public Button back;
    public GameObject line;
    public GameObject allPoints;//圆点Panel
    public GameObject point;//当前圆点
    public GameObject pointBg_Prefab;
    public Transform pointBgsParent;
    /// <summary>
    /// The first dot background created by CreatePointBgs.
    /// </summary>
    GameObject firstBg;
    /// <summary>
    /// Index into buttons of the enlarged, centred chapter; it also indexes points, so the two
    /// arrays are expected to line up one to one.
    /// </summary>
    public int currentButton = 0;
    public int currentPoint = 0;
    float target_x;//当前圆点坐标
    public GameObject ArrowLeft;
    public GameObject ArrowRight;

    public iTween.EaseType moveType = iTween.EaseType.easeInOutQuad;
    /// <summary>
    /// Both flags gate the move methods. The moves clear canClick and restore it themselves, while
    /// canMove can also be toggled from outside through CanMoveFalse and CanMoveTrue.
    /// </summary>
    public bool canClick = true;
    public bool canMove = true;
    /// <summary>
    /// Measured in Start: length2 is the x gap from the centred button to its right neighbour,
    /// intervalLength is the spacing within a stack, and length1 is the gap from the centre to the
    /// far end of a stack.
    /// </summary>
    public float length1;
    public float length2;
    public float intervalLength;
    public float time;
    public Vector3 narrow;//按钮缩小
    public Vector3 enlarge;//按钮放大

    ChapterMenuController chapterMenuController;

    // Use this for initialization
    void Start()
    {
        chapterMenuController = GetComponent<ChapterMenuController>();
        // GetComponentsInChildren returns buttons in hierarchy order, and that order defines the
        // chapter indices used everywhere else.
        buttons = GetComponentsInChildren<Button>();//得到全部章节按钮
        // Must follow the line above, because CreatePointBgs makes one dot for each entry in
        // buttons. points is read afterwards, so dots created under allPoints are counted.
        CreatePointBgs();
        points = allPoints.GetComponentsInChildren<Button>();//得到全部章节圆点
        // The marker is parented to the first dot and centred on it; AnimationEnd repeats this for
        // the new index after each move.
        point.transform.parent = points[0].transform;
        point.transform.localPosition = Vector3.zero;
        // Stretches the connecting line from the first dot to the last, 2 units high: with dots 40
        // wide and 5 points it becomes 160 wide.
        line.GetComponent<RectTransform>().sizeDelta = new Vector2(pointBg_Prefab.GetComponent<RectTransform>().sizeDelta.x * (points.Length - 1), 2);
        target_x = point.transform.position.x;

        // Needs at least two buttons. Example: buttons at x 0, 500, 600 and 700 give length2 500,
        // intervalLength 100 and length1 500 + 2×100 = 700.
        length2 = buttons[1].transform.position.x - buttons[0].transform.position.x;
        // With only two buttons intervalLength keeps its Inspector value, but length1 still equals
        // length2 because the multiplier below is zero.
        if (buttons.Length - 1 >= 2) { intervalLength = buttons[2].transform.position.x - buttons[1].transform.position.x; }//判断是否只有两个章节按钮
        length1 = length2 + (buttons.Length - 2) * intervalLength;

        // Sets the resting state: only the current button is enlarged, and the others are shrunk
        // with their MenuButton disabled.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i != currentButton)
            {
                buttons[i].transform.localScale = narrow;
                MenuButton button = buttons[i].GetComponent<MenuButton>();
                if (button)
                { button.enabled = false; }
            }
            else
            {
                buttons[i].transform.localScale = enlarge;
                MenuButton nextButton = buttons[i].GetComponent<MenuButton>();
                if (nextButton)
                {

                }
            }
        }
    }

    private void OnEnable()
    {
        // On first activation OnEnable runs before Start, so the short delay lets Start fill
        // buttons before SetArrow indexes into it.
        Invoke("SetArrow", 0.03f);
    }

    //向后切换按钮
    public void ButtonMoveToNext()
    {
        // A cleared canMove returns silently. The next test also stops at the last chapter and
        // while a move is still playing.
        if ((canMove == false)) { return; }
        if (currentButton < buttons.Length - 1 && canClick == true)
        {
            // Input stays locked for the whole tween: back, canClick and canMove are restored only
            // in AnimationEnd.
            if (back) { back.enabled = false; }//禁用返回按钮
            canClick = false;
            canMove = false;
            Hashtable ht1 = new Hashtable();
            ht1.Add("easeType", moveType);
            ht1.Add("time", time);
            // The outgoing button slides left into the left stack. In the Start example, at
            // currentButton 0 it moves 700 and lands at -700; at currentButton 1 it moves 600,
            // from 0 to -600, one interval right of the first.
            ht1.Add("position", new Vector3(buttons[currentButton].transform.position.x - (length1 - currentButton * intervalLength), buttons[currentButton].transform.position.y, buttons[currentButton].transform.position.z));
            ht1.Add("scale", narrow);
            // ht1 feeds both MoveTo and ScaleTo, and each reads its own key, so both tweens carry
            // the AnimationEnd callback.
            ht1.Add("oncomplete", "AnimationEnd");
            ht1.Add("oncompleteparams", true);
            ht1.Add("oncompletetarget", gameObject);
            iTween.MoveTo(buttons[currentButton].gameObject, ht1);//小按钮
            iTween.ScaleTo(buttons[currentButton].gameObject, ht1);
            MenuButton button = buttons[currentButton].GetComponent<MenuButton>();
            if (button) { button.enabled = false; }
            Hashtable ht2 = new Hashtable();
            ht2.Add("easeType", moveType);
            ht2.Add("time", time);
            // The incoming button slides left to the centre: at currentButton 0 it moves 500, from
            // 500 to 0; at currentButton 1 it moves 500 + 100 = 600, from 600 to 0.
            ht2.Add("position", new Vector3(buttons[currentButton + 1].transform.position.x - (length2 + currentButton * intervalLength), buttons[currentButton + 1].transform.position.y, buttons[currentButton + 1].transform.position.z));
            ht2.Add("scale", enlarge);
            iTween.MoveTo(buttons[currentButton + 1].gameObject, ht2);//大按钮
            iTween.ScaleTo(buttons[currentButton + 1].gameObject, ht2);
            MenuButton nextButton = buttons[currentButton + 1].GetComponent<MenuButton>();
            if (nextButton) { nextButton.enabled = true; }

            // The index advances as soon as the tweens start, so AnimationEnd already sees the new
            // chapter.
            currentButton++;
            currentPoint = currentButton;
        }
    }

    //向前切换按钮
    public void ButtonMoveToLast()
    {
        if ((canMove == false)) { return; }
        if (currentButton > 0 && canClick == true)
        {
            if (back) { back.enabled = false; }//禁用返回按钮
            canClick = false;
            canMove = false;
            Hashtable ht1 = new Hashtable();
            ht1.Add("easeType", moveType);
            ht1.Add("time", time);
            // Mirror of ButtonMoveToNext. In the Start example at currentButton 1, the centred
            // button moves right by 500 + 0 = 500, back to 500.
            ht1.Add("position", new Vector3(buttons[currentButton].transform.position.x + (length2 + (currentButton - 1) * intervalLength), buttons[currentButton].transform.position.y, buttons[currentButton].transform.position.z));
            ht1.Add("scale", narrow);
            ht1.Add("oncomplete", "AnimationEnd");
            ht1.Add("oncompleteparams", false);
            ht1.Add("oncompletetarget", gameObject);
            iTween.MoveTo(buttons[currentButton].gameObject, ht1);//小按钮
            iTween.ScaleTo(buttons[currentButton].gameObject, ht1);
            MenuButton button = buttons[currentButton].GetComponent<MenuButton>();
            if (button) { button.enabled = false; }
            Hashtable ht2 = new Hashtable();
            ht2.Add("easeType", moveType);
            ht2.Add("time", time);
            // The previous button leaves the left stack for the centre: at currentButton 1 it
            // moves 700 - 0 = 700, from -700 to 0.
            ht2.Add("position", new Vector3(buttons[currentButton - 1].transform.position.x + (length1 - (currentButton - 1) * intervalLength), buttons[currentButton - 1].transform.position.y, buttons[currentButton - 1].transform.position.z));
            ht2.Add("scale", enlarge);
            iTween.MoveTo(buttons[currentButton - 1].gameObject, ht2);//大按钮
            iTween.ScaleTo(buttons[currentButton - 1].gameObject, ht2);
            MenuButton nextButton = buttons[currentButton - 1].GetComponent<MenuButton>();
            if (nextButton) { nextButton.enabled = true; }

            currentButton--;
            currentPoint = currentButton;
        }
    }

    /// <summary>
    /// Completion callback for the one-step moves. It works only from the already-updated
    /// currentButton, so running once per tween gives the same result each time.
    /// </summary>
    public void AnimationEnd(bool boo)
    {
        point.transform.parent = points[currentButton].transform;
        point.transform.localPosition = Vector3.zero;

        // The left arrow hides at the first chapter and the right arrow at the last. The first
        // test wins, so a menu with one button shows only the right arrow.
        if (currentButton == 0) { ArrowLeft.SetActive(false); ArrowRight.SetActive(true); } else if (currentButton == buttons.Length - 1) { ArrowLeft.SetActive(true); ArrowRight.SetActive(false); } else { ArrowLeft.SetActive(true); ArrowRight.SetActive(true); }
        canClick = true; if (back) { back.enabled = true; }//启用返回按钮
        // Gives the centred button EventSystem focus for keyboard or controller navigation.
        buttons[currentButton].Select();
        canMove = true;


    }
    //设置左右按钮
    public void SetArrow()
    {
        // The same arrow rule as AnimationEnd plus reselection, with no change to the input locks.
        if (currentButton == 0) { ArrowLeft.SetActive(false); ArrowRight.SetActive(true); } else if (currentButton == buttons.Length - 1) { ArrowLeft.SetActive(true); ArrowRight.SetActive(false); } else { ArrowLeft.SetActive(true); ArrowRight.SetActive(true); }
        if (buttons[currentButton] != null) { buttons[currentButton].Select(); }
    }

    //禁止移动
    public void CanMoveFalse()
    {
        // The move methods check this flag before anything else.
        canMove = false;
    }
    //允许移动
    public void CanMoveTrue()
    {
        canMove = true;
    }

    //生成圆点
    public void CreatePointBgs()
    {
        // Makes one dot background per chapter button, so buttons must already be filled.
        for (int i = 0; i < buttons.Length; i++)
        {
            GameObject bg = Instantiate(pointBg_Prefab);
            // SetParent keeps the world transform by default, so scale and anchored position are
            // reset afterwards to sit right inside the UI parent.
            bg.transform.SetParent(pointBgsParent);
            bg.transform.localScale = Vector3.one;//解决UI坐标问题
            bg.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            if (i == 0) { firstBg = bg; }
        }
    }

    //向后切换按钮  选择时直接从6到9
    public void ButtonMoveToNext_02(int i)
    {
        // Jumps forward by i chapters. Callers must keep currentButton + i below buttons.Length.
        if ((canMove == false)) { return; }
        if (currentButton < buttons.Length - 1 && canClick == true)
        {
            if (back) { back.enabled = false; }//禁用返回按钮
            canClick = false;
            canMove = false;
            Hashtable ht1 = new Hashtable();
            ht1.Add("easeType", moveType);
            ht1.Add("time", time);
            // The outgoing button uses the same one-step offset as ButtonMoveToNext and carries no
            // callback; only the incoming tween reports completion.
            ht1.Add("position", new Vector3(buttons[currentButton].transform.position.x - (length1 - currentButton * intervalLength), buttons[currentButton].transform.position.y, buttons[currentButton].transform.position.z));
            ht1.Add("scale", narrow);
            iTween.MoveTo(buttons[currentButton].gameObject, ht1);//小按钮
            iTween.ScaleTo(buttons[currentButton].gameObject, ht1);
            MenuButton button = buttons[currentButton].GetComponent<MenuButton>();
            if (button) { button.enabled = false; }
            Hashtable ht2 = new Hashtable();
            ht2.Add("easeType", moveType);
            ht2.Add("time", time);
            // The incoming tween waits `time`, so it starts when the outgoing one ends.
            // AnimationEnd_02 fires when the incoming tween ends, after the button has stopped.
            ht2.Add("delay", time);
            ht2.Add("oncomplete", "AnimationEnd_02");
            ht2.Add("oncompleteparams", true);
            ht2.Add("oncompletetarget", gameObject);
            // The x comes from buttons[currentButton + i] shifted by the one-step offset, while y
            // and z are taken from buttons[currentButton + 1].
            ht2.Add("position", new Vector3(buttons[currentButton + i].transform.position.x - (length2 + currentButton * intervalLength), buttons[currentButton + 1].transform.position.y, buttons[currentButton + 1].transform.position.z));
            ht2.Add("scale", enlarge);
            iTween.MoveTo(buttons[currentButton + i].gameObject, ht2);//大按钮
            iTween.ScaleTo(buttons[currentButton + i].gameObject, ht2);
            MenuButton nextButton = buttons[currentButton + i].GetComponent<MenuButton>();
            if (nextButton) { nextButton.enabled = true; }

            // Chapters passed over stay where they are until SetButtonsPosition runs from
            // AnimationEnd_02.
            currentButton += i;
            currentPoint = currentButton;
        }
    }

    //向前切换按钮
    public void ButtonMoveToLast_02(int i)
    {
        if ((canMove == false)) { return; }
        // Jumps back by i chapters. Callers must keep currentButton - i at zero or above.
        if (currentButton > 0 && canClick == true)
        {
            if (back) { back.enabled = false; }//禁用返回按钮
            canClick = false;
            canMove = false;
            Hashtable ht1 = new Hashtable();
            ht1.Add("easeType", moveType);
            ht1.Add("time", time);
            // The outgoing tween mirrors ButtonMoveToLast and has no callback.
            ht1.Add("position", new Vector3(buttons[currentButton].transform.position.x + (length2 + (currentButton - 1) * intervalLength), buttons[currentButton].transform.position.y, buttons[currentButton].transform.position.z));
            ht1.Add("scale", narrow);
            iTween.MoveTo(buttons[currentButton].gameObject, ht1);//小按钮
            iTween.ScaleTo(buttons[currentButton].gameObject, ht1);
            MenuButton button = buttons[currentButton].GetComponent<MenuButton>();
            if (button) { button.enabled = false; }
            Hashtable ht2 = new Hashtable();
            ht2.Add("easeType", moveType);
            ht2.Add("time", time);
            ht2.Add("delay", time);
            ht2.Add("oncomplete", "AnimationEnd_02");
            ht2.Add("oncompleteparams", false);
            ht2.Add("oncompletetarget", gameObject);
            ht2.Add("position", new Vector3(buttons[currentButton - i].transform.position.x + (length1 - (currentButton - 1) * intervalLength), buttons[currentButton - 1].transform.position.y, buttons[currentButton - 1].transform.position.z));
            ht2.Add("scale", enlarge);
            iTween.MoveTo(buttons[currentButton - i].gameObject, ht2);//大按钮
            iTween.ScaleTo(buttons[currentButton - i].gameObject, ht2);
            MenuButton nextButton = buttons[currentButton - i].GetComponent<MenuButton>();
            if (nextButton) { nextButton.enabled = true; }

            currentButton -= i;
            currentPoint = currentButton;
        }
    }


    /// <summary>
    /// Works like AnimationEnd, then snaps every other button to its side, because chapters skipped
    /// by a jump were never tweened.
    /// </summary>
    public void AnimationEnd_02(bool boo)
    {
        point.transform.parent = points[currentButton].transform;
        point.transform.localPosition = Vector3.zero;

        if (currentButton == 0) { ArrowLeft.SetActive(false); ArrowRight.SetActive(true); } else if (currentButton == buttons.Length - 1) { ArrowLeft.SetActive(true); ArrowRight.SetActive(false); } else { ArrowLeft.SetActive(true); ArrowRight.SetActive(true); }
        canClick = true; if (back) { back.enabled = true; }//启用返回按钮
        buttons[currentButton].Select();
        canMove = true;
        SetButtonsPosition();
    }

    //所有按钮组正确位置
    public void SetButtonsPosition()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons before the current one go to x = -chapterMenuController.length and those
            // after to +length, both at y 100. The current button keeps its tweened position. With
            // length 800 and currentButton 2, buttons 0 and 1 land at (-800, 100).
            if (i < currentButton) { buttons[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-chapterMenuController.length, 100, 0); } else if (i > currentButton) { buttons[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(chapterMenuController.length, 100, 0); }
        }
    }

    //设置当前button选择
    public void SetSelect(Button mButton)
    {
        // Gives the passed button EventSystem focus.
        mButton.Select();
    }

}

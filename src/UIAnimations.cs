/*
 * Drives the menu selection highlight for the button Image passed in by each call. The shared
 * SelectionFram or BigSelectionFram is reparented onto that button, and BigLeft/BigRight and
 * LittleLeft/LittleRight switch between two black/white schemes: Big white with Little black on
 * the chapter screen, the reverse elsewhere. currentImageObj and lastImageObj carry the previous
 * selection from one call to the next, so its scale and label colour can be reset when focus
 * moves. FontColorToWhite sizes the board and bracket images by matching object names in the
 * button's hierarchy. Tweens go through iTween with ignoretimescale so they still run when
 * Time.timeScale is zero.
 */
using Rewired;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimations : MonoBehaviour
{
    /// <summary>
    /// Previous and current narrowed button images. SetScaleNarrow shifts current into last before
    /// storing the new one, and FontColorToWhite reads both to reset the old label.
    /// </summary>
    private GameObject currentImageObj, lastImageObj;
    private Transform SelectionFramTargetPosition;
    /// <summary>
    /// A single frame object that is moved between parents rather than copied, and hidden by zero
    /// scale rather than by deactivation.
    /// </summary>
    public GameObject SelectionFram;
    public GameObject BigSelectionFram;
    public Image BigLeft;
    public Image BigRight;
    public Image LittleLeft;
    public Image LittleRight;
    public Image board;
    public GameObject ShadingPlate;
    public GameObject Quad;
    public MoveChapterButton moveChapterButton;
    public GameObject firstButtons;
    private int times;
    /// <summary>
    /// Board height divided by 100, set in FontColorToWhite and used to scale the bracket images.
    /// </summary>
    private float multiple;
    private void Start()
    {
        // Starting local position under the frame's scene parent; every later selection reparents
        // and repositions it.
        SelectionFram.transform.localPosition = new Vector3(0, 280, 0);
    }
    private void Update()
    {

    }
    #region SelectionFram动画
    public void MoveBigSelectionFramToButton(Image mImage)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
        // Reparenting makes the frame follow the button. In UGUI the last sibling draws on top, so
        // the frame is not hidden by the button's other children.
        BigSelectionFram.transform.parent = mImage.transform;
        BigSelectionFram.transform.SetAsLastSibling();
        BigSelectionFram.transform.localPosition = Vector3.zero;
        // With the local position at zero, copying the button's sizeDelta makes the frame cover
        // the button exactly.
        BigSelectionFram.GetComponent<RectTransform>().sizeDelta = mImage.GetComponent<RectTransform>().sizeDelta;
        BigSelectionFram.transform.localScale = Vector3.one;
    }
    public void RemoveBigSelectionFramToButton()
    {
        // Only the scale is zeroed, so the frame stays parented and active and the next
        // MoveBigSelectionFramToButton just restores it.
        BigSelectionFram.transform.localScale = Vector3.zero;
    }
    public void SetScaleNarrow(Image mImage)
    {
        // This check tests the grandparent's name, while the early return below tests the direct
        // parent.
        if (mImage.transform.parent.parent.name != "Chapters")
        {
            BigLeft.color = Color.black;
            BigRight.color = Color.black;
            LittleLeft.color = Color.white;
            LittleRight.color = Color.white;
        }
        // The order matters: the old current value must move into lastImageObj before it is
        // overwritten.
        lastImageObj = currentImageObj;

        currentImageObj = mImage.gameObject;
        // If the same image is narrowed twice in a row, nothing is reset.
        if (lastImageObj != null)
            if (lastImageObj != currentImageObj)
            {
                lastImageObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;
            }
        // Buttons whose direct parent is named Chapters keep their frame and scale as they are;
        // this return skips both the frame move and the shrink.
        if (mImage.transform.parent.name == "Chapters")
            return;
        MoveToSelectedButton(mImage);
        // A time of 0 applies the scale at once, shrinking the button to 97% of its width and
        // 94.5% of its height.
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.easeOutQuad);
        hash.Add("time", 0);
        hash.Add("scale", new Vector3(0.97f, 0.945f, 1f));
        hash.Add("ignoretimescale", true);
        iTween.ScaleTo(mImage.gameObject, hash);
    }
    public void SetScaleEnlarge(Image mImage)
    {
        // Hides the small frame while a button returns to full size; MoveToSelectedButton brings
        // it back by setting its scale to one.
        SelectionFram.transform.localScale = Vector3.zero;
        if (mImage.transform.parent.name != "Chapters")
        {
            BigLeft.color = Color.black;
            BigRight.color = Color.black;
            LittleLeft.color = Color.white;
            LittleRight.color = Color.white;
        }
        // The label is the first active Text found on the button's parent or below it.
        mImage.transform.parent.GetComponentInChildren<Text>().color = Color.black;
        // An inactive object cannot run the iTween component, so the scale is set directly
        // instead.
        if (mImage.gameObject.activeInHierarchy == false)
        {
            mImage.rectTransform.localScale = new Vector3(1, 1, 1);
            return;
        }
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.easeOutQuad);
        hash.Add("time", 0f);
        hash.Add("scale", new Vector3(1, 1, 1));
        hash.Add("ignoretimescale", true);
        iTween.ScaleTo(mImage.gameObject, hash);
    }
    public void SetScaleTo1(Image mImage)
    {
        mImage.rectTransform.localScale = new Vector3(1, 1, 1);
    }
    public void MoveToSelectedButton(Image mImage)
    {
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("time", 0);
        hash.Add("loopType", "none");
        hash.Add("oncomplete", "FontColorToWhite");
        hash.Add("oncompleteparams", mImage);
        hash.Add("oncompletetarget", gameObject);
        hash.Add("position", mImage.transform.position);
        hash.Add("ignoretimescale", true);
        // The frame becomes a sibling of the button, and copying the button's localPosition puts
        // it on the button in the same coordinate space.
        SelectionFram.transform.parent = mImage.transform.parent;
        SelectionFram.transform.SetAsLastSibling();
        SelectionFram.transform.localPosition = mImage.transform.localPosition;
        SelectionFram.transform.localScale = Vector3.one;
        // Called directly, so the label colour and board sizing change in the same call as the
        // move.
        FontColorToWhite(mImage);
    }
    public void MoveToSelectedButtonChapter(Image mImage)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
        BigLeft.color = Color.white;
        BigRight.color = Color.white;
        LittleLeft.color = Color.black;
        LittleRight.color = Color.black;
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("time", 0.025f);
        hash.Add("loopType", "none");
        hash.Add("oncomplete", "CanMove");
        hash.Add("oncompleteparams", mImage);
        hash.Add("oncompletetarget", gameObject);
        hash.Add("position", new Vector3(0, 17.4f, 100));
        hash.Add("ignoretimescale", true);
        // On the chapter screen the frame sits at the anchored origin of the button's parent
        // rather than on the button itself.
        SelectionFram.transform.parent = mImage.transform.parent;
        SelectionFram.transform.SetAsLastSibling();
        SelectionFram.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        SelectionFram.transform.localScale = Vector3.one;

        // Lets moveChapterButton accept movement again straight away.
        CanMove();
    }
    public void FontColorToWhite(Image mImage)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
        // The previous selection's label is set back to black here as well, unless it is the same
        // image.
        mImage.transform.parent.GetComponentInChildren<Text>().color = Color.white;
        if (lastImageObj != null)
            if (lastImageObj != currentImageObj)
                lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;

        // The first matching branch wins. The bracket x offsets are half the board width, so the
        // brackets sit at its ends: 1000 gives ±500, 800 gives ±400 and 500 gives ±250. From the
        // third test on, parent.parent.parent is read directly, so the image must have at least
        // three ancestors to get past them.
        if (mImage.transform.parent.name == "LeftStick" || mImage.transform.parent.name == "Mouse")
        {
            BigLeft.transform.localPosition = new Vector3(-500, 0, 0);
            BigRight.transform.localPosition = new Vector3(500, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 100);
        }
        else if (mImage.transform.name == "HandleVibration Bg")
        {
            BigLeft.transform.localPosition = new Vector3(-400, 0, 0);
            BigRight.transform.localPosition = new Vector3(400, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
        }
        else if (mImage.transform.parent.parent.parent.name == "_GfxOptions" || mImage.transform.parent.parent.parent.name == "_ControlOptions" || mImage.transform.parent.parent.name == "_GfxOptions" || mImage.transform.parent.parent.parent.name == "_SoundOptions" || mImage.transform.parent.parent.name == "_SoundOptions")
        {
            BigLeft.transform.localPosition = new Vector3(-500, 0, 0);
            BigRight.transform.localPosition = new Vector3(500, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 100);
        }
        else if (mImage.transform.parent.parent.name == "ControlsList")
        {
            BigLeft.transform.localPosition = new Vector3(-400, 0, 0);
            BigRight.transform.localPosition = new Vector3(400, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 80);
        }
        else if (mImage.transform.parent.parent.name == "_Reconfig")
        {
            BigLeft.transform.localPosition = new Vector3(-400, 0, 0);
            BigRight.transform.localPosition = new Vector3(400, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 100);
        }
        else if (mImage.transform.parent.parent.parent.name == "ArchivesWindow")
        {
            BigLeft.transform.localPosition = new Vector3(-500, 0, 0);
            BigRight.transform.localPosition = new Vector3(500, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 120);
        }
        else
        {
            BigLeft.transform.localPosition = new Vector3(-250, 0, 0);
            BigRight.transform.localPosition = new Vector3(250, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 100);
        }
        // The board height sets the bracket size. For example, a height of 80 gives 0.8, 100 gives
        // 1 and 120 gives 1.2.
        multiple = board.GetComponent<RectTransform>().sizeDelta.y / 100;

        // The brackets are square, with sides of 71 × multiple. Heights of 80, 100 and 120 give
        // sides of 56.8, 71 and 85.2.
        BigLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(71 * multiple, 71 * multiple);
        BigRight.GetComponent<RectTransform>().sizeDelta = new Vector2(71 * multiple, 71 * multiple);
    }
    public void ChangeColor(Image mImage)
    {
        // Only the direct parent is checked here; for any other button this overload does nothing.
        if (mImage.transform.parent.gameObject.name == "Chapters")
        {
            BigLeft.color = Color.white;
            BigRight.color = Color.white;
            LittleLeft.color = Color.black;
            LittleRight.color = Color.black;
            SelectionFram.transform.localPosition = new Vector3(0, 170, 0);
        }
    }
    public void ChangeColor()
    {
        // Same as the overload above, but with no parent check: it always applies the chapter
        // scheme and places the frame at local (0,170,0).
        BigLeft.color = Color.white;
        BigRight.color = Color.white;
        LittleLeft.color = Color.black;
        LittleRight.color = Color.black;
        SelectionFram.transform.localPosition = new Vector3(0, 170, 0);
    }
    public void ChangeColor2()
    {
        // Reverse scheme, with the frame placed at local (0,-440,0).
        BigLeft.color = Color.black;
        BigRight.color = Color.black;
        LittleLeft.color = Color.white;
        LittleRight.color = Color.white;
        SelectionFram.transform.localPosition = new Vector3(0, -440, 0);
    }
    public void ColorToBlack(Image mImage)
    {
        // Uses the same label lookup as FontColorToWhite: the first active Text on the parent or
        // its children.
        mImage.transform.parent.GetComponentInChildren<Text>().color = Color.black;
    }
    public void ColorToWhite(Image mImage)
    {
        mImage.transform.parent.GetComponentInChildren<Text>().color = Color.white;
    }
    #endregion

    public void EnlargeShadingPlateScale()
    {
        // Quad is switched on before the tween starts; nothing in this class switches it off
        // again.
        Quad.SetActive(true);

        // After a 0.0625 s delay the plate grows to full scale over 0.0625 s, then
        // NarrowShadingPlateScale shrinks it over another 0.0625 s, about 0.19 s in all.
        // oncompletetarget is needed because the callback is a method on this object, not on
        // ShadingPlate.
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.easeOutQuad);
        hash.Add("delay", 0.0625f);
        hash.Add("time", 0.0625f);
        hash.Add("scale", new Vector3(1, 1, 1));
        hash.Add("oncomplete", "NarrowShadingPlateScale");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("ignoretimescale", true);
        iTween.ScaleTo(ShadingPlate.gameObject, hash);

    }
    public void EnlargeShadingPlateScale_Chapter(Button button)
    {
        Quad.SetActive(true);
        // Runs the same grow-then-shrink sequence as EnlargeShadingPlateScale.
        Hashtable hash2 = new Hashtable();
        hash2.Add("easeType", iTween.EaseType.easeOutQuad);
        hash2.Add("delay", 0.0625f);
        hash2.Add("time", 0.0625f);
        hash2.Add("scale", new Vector3(1, 1, 1));
        hash2.Add("oncomplete", "NarrowShadingPlateScale");
        hash2.Add("oncompletetarget", gameObject);
        hash2.Add("ignoretimescale", true);
        iTween.ScaleTo(ShadingPlate.gameObject, hash2);
    }
    public void NarrowShadingPlateScale()
    {
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.easeOutQuad);
        hash.Add("time", 0.0625f);
        // A y scale of 0 collapses the plate vertically while keeping its width.
        hash.Add("scale", new Vector3(1, 0, 1));
        hash.Add("ignoretimescale", true);
        iTween.ScaleTo(ShadingPlate.gameObject, hash);
    }

    public void MoveOnChapterUI()
    {
        BigLeft.color = Color.white;
        BigRight.color = Color.white;
        LittleLeft.color = Color.black;
        LittleRight.color = Color.black;
        // Without an islocal entry, iTween MoveTo works in world space. So (0,170,0) here is a
        // world position, unlike the local (0,170,0) that ChangeColor sets.
        Hashtable hash = new Hashtable();
        hash.Add("easeType", iTween.EaseType.linear);
        hash.Add("time", 0.125f);
        hash.Add("loopType", "none");
        hash.Add("position", new Vector3(0, 170, 0));
        hash.Add("ignoretimescale", true);
        iTween.MoveTo(SelectionFram, hash);
    }

    public void SetColorOnChapterUI()
    {
        BigLeft.color = Color.white;
        BigRight.color = Color.white;
        LittleLeft.color = Color.black;
        LittleRight.color = Color.black;
    }

    public void CanMove()
    {
        // Sets the flag that moveChapterButton reads to allow the next chapter move.
        moveChapterButton.canMove = true;
    }
    public void CurrentChpaterButtonSelect()
    {
        // currentButton must be a valid index into buttons. Select gives that button EventSystem
        // focus before movement is allowed again.
        moveChapterButton.buttons[moveChapterButton.currentButton].GetComponent<Button>().Select();
        CanMove();
    }
}

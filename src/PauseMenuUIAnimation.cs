/*
 * Drives the pause menu's selection highlight and the shading-plate flash. Its tweens ignore
 * Time.timeScale, so they still run while the game is paused. SetScaleNarrow is the entry point
 * when an item gains focus. It restores the previously focused image, moves both selection frames
 * onto the new item through MoveToSelectedButton and MoveToSelectedButton2, and shrinks the new
 * image slightly. FontColorToWhite then picks a layout for the side markers and board from where
 * the item sits in the hierarchy, and swaps the text colours. currentImageObj and lastImageObj are
 * the shared state that lets each step restore the item that lost focus.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseMenuUIAnimation : MonoBehaviour
{
    public PauseMenuController pauseMenuController;

    [Header("Quad")]
    public GameObject Quad;

    [Header("遮光板")]
    public GameObject ShadingPlate;
    public GameObject selectionFram;
    public GameObject selectionFram2;
    public Image BigLeft;
    public Image BigRight;
    public Image board;
    /// <summary>
    /// Holds the focused image object and the one focused before it. SetScaleNarrow shifts current
    /// into last before storing the new one, and FontColorToWhite also reads last to undo the old
    /// highlight.
    /// </summary>
    private GameObject currentImageObj;
    private GameObject lastImageObj;
    /// <summary>
    /// Counts FontColorToWhite calls. The move sound plays only once this exceeds 1, so the first
    /// two highlights in this component's lifetime are silent; OnEnable does not reset it.
    /// </summary>
    private int times = 0;

    /// <summary>
    /// Holds the ratio of the board's height to 100. It scales the 71-unit side markers to match
    /// the board.
    /// </summary>
    private float multiple;
    private void OnEnable() 
    {
        // Each time the menu becomes active, this hides the quad and plays the short flash.
        // EnlargeShadingPlateScale shows the quad again later.
        Quad.SetActive(false);
        EnlargeShadingPlateScale2();
    }

    public void MoveToSelectedButton(Image mImage)
    {
        // The parent decides what gets selected. A Slider parent goes through SetSliderSelect and
        // a Button parent through SetSelect; if the parent has both or neither, neither call is
        // made.
        Button mButton = mImage.transform.parent.GetComponent<Button>();
        var mslider =  mImage.transform.parent.GetComponent<Slider>();
        if(mButton==null && mslider!=null)
        {
            pauseMenuController.SetSliderSelect(mslider);
        }
        if(mslider==null && mButton!=null)
        {
            pauseMenuController.SetSelect(mButton);
        }
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("ignoretimescale", true);
        args.Add("time", 0);
        args.Add("loopType", "none");
        args.Add("oncomplete", "FontColorToWhite");
        args.Add("oncompleteparams", mImage);
        args.Add("oncompletetarget", gameObject);
        args.Add("position", mImage.transform.position);
        // Reparenting the frame and moving it last in sibling order draws it above the item's
        // other children. Copying the image's local position lands the frame on the image only
        // because both now share the same parent.
        selectionFram.transform.parent = mImage.transform.parent;
        selectionFram.transform.SetAsLastSibling();
        selectionFram.transform.localPosition = mImage.transform.localPosition;
        // This is called directly, so the colour and marker layout change in the same frame as the
        // frame move.
        FontColorToWhite(mImage);
    }

    public void MoveToSelectedButton2(Image mImage)
    {
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.linear);
        args.Add("ignoretimescale", true);
        args.Add("time", 0);
        args.Add("loopType", "none");
        args.Add("oncomplete", "FontColorToWhite");
        args.Add("oncompleteparams", mImage);
        args.Add("oncompletetarget", gameObject);
        args.Add("position", mImage.transform.position);

        // The second frame goes first in sibling order, so unlike selectionFram it renders behind
        // the item's other children.
        selectionFram2.transform.parent = mImage.transform.parent;
        selectionFram2.transform.SetAsFirstSibling();
        selectionFram2.transform.localPosition = mImage.transform.localPosition;
    }

    public void SetScaleNarrow(Image mImage)
    {
        lastImageObj = currentImageObj;
        currentImageObj = mImage.gameObject;
        // Restores the previous item to full scale and black text. Reselecting the same image
        // skips this, so that image keeps its highlight.
        if (lastImageObj != null && lastImageObj != currentImageObj)
        {
            lastImageObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;
        }
        MoveToSelectedButton(mImage);
        MoveToSelectedButton2(mImage);

        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0);
        // With a time of 0, the image goes to 97% width and 94.5% height without a visible
        // animation.
        args.Add("scale", new Vector3(0.97f, 0.945f, 1));
        iTween.ScaleTo(mImage.gameObject, args);
    }
    public void SetScaleEnlarge(Image mImage)
    {
        // Undoes the SetScaleNarrow shrink by tweening back to scale 1 with a time of 0.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0);
        args.Add("scale", new Vector3(1, 1, 1));
        iTween.ScaleTo(mImage.gameObject, args);
    }
    public void SetDiamondScaleEnlarge(Image mImage)
    {
        // Scales a diamond image to half size over 0.02 seconds; SetDiamondScaleNarrow takes it
        // down to a quarter with a bouncing ease.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.02f);
        args.Add("scale", new Vector3(0.5f, 0.5f, 1));
        iTween.ScaleTo(mImage.gameObject, args);
    }
    public void FontColorToWhite(Image mImage)
    {
        if (times > 1)
        {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
        }
        times++;
        
        // Branches are tested in order and the first match wins, so an item matching several names
        // takes the earlier layout. Each branch places the markers at plus and minus x and sets
        // the board width to 2x, e.g. 500 gives a width of 1000. Only the ControlsList/_Reconfig
        // and ArchivesWindow branches change the height, to 80 and 120.
        if(mImage.transform.parent.name=="LeftStick"||mImage.transform.parent.name=="Mouse")
        {
            BigLeft.transform.localPosition=new Vector3(-500f,0,0);
            BigRight.transform.localPosition=new Vector3(500f,0,0);
            board.GetComponent<RectTransform>().sizeDelta=new Vector2(1000f,100f);
        }
        else if(mImage.transform.name=="HandleVibration Bg")
        {
            BigLeft.transform.localPosition = new Vector3(-400, 0, 0);
            BigRight.transform.localPosition = new Vector3(400, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 100f);
        }
        else if(mImage.transform.parent.name=="ChapterButton(PauseMenu)(Clone)")
        {
            BigLeft.transform.localPosition=new Vector3(-150f,0,0);
            BigRight.transform.localPosition=new Vector3(150f,0,0);
            board.GetComponent<RectTransform>().sizeDelta=new Vector2(300f,100f);
        }else if(mImage.transform.parent.parent.parent.name=="Control(键盘/手柄映射图)")
        {
            BigLeft.transform.localPosition=new Vector3(-500f,0,0);
            BigRight.transform.localPosition=new Vector3(500f,0,0);
            board.GetComponent<RectTransform>().sizeDelta=new Vector2(1000f,100f);

        }else if(mImage.transform.parent.parent.name=="ControlsList"||mImage.transform.parent.parent.name=="_Reconfig")
        {
            BigLeft.transform.localPosition = new Vector3(-400, 0, 0);
            BigRight.transform.localPosition = new Vector3(400, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 80f);
        }else if(mImage.transform.parent.parent.name=="Sounds(主音量,音乐,音效)")
        {
            BigLeft.transform.localPosition = new Vector3(-500, 0, 0);
            BigRight.transform.localPosition = new Vector3(500, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 100f);
        }else if(mImage.transform.parent.parent.parent.name=="ArchivesWindow")
        {
            BigLeft.transform.localPosition = new Vector3(-500f, 0, 0);
            BigRight.transform.localPosition = new Vector3(500f, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 120f);

        }else
        {
            BigLeft.transform.localPosition = new Vector3(-250, 0, 0);
            BigRight.transform.localPosition = new Vector3(250, 0, 0);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 100f);
        }
        // Example: the ArchivesWindow board is 120 high, so multiple is 1.2 and each marker
        // becomes 85.2 square. The ControlsList height of 80 gives 56.8.
        multiple = board.GetComponent<RectTransform>().sizeDelta.y / 100f; 
        BigLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(71 * multiple, 71 * multiple);
        BigRight.GetComponent<RectTransform>().sizeDelta = new Vector2(71 * multiple, 71 * multiple);
        mImage.transform.parent.GetComponentInChildren<Text>().color = Color.white;
        // Repeats the black reset from SetScaleNarrow for the item that lost focus, after the new
        // item has been turned white.
        if (currentImageObj != lastImageObj && lastImageObj != null)
        {
            lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;
        }
    }

    public void EnlargeShadingPlateScale()
    {
        // Shows the quad and grows the plate to full scale in 0.125 s. The oncomplete callback
        // then collapses it vertically, so each call produces one flash.
        Quad.SetActive(true);
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.125f);
        args.Add("scale", new Vector3(1, 1, 1));
        args.Add("oncomplete", "NarrowShadingPlateScale");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(ShadingPlate.gameObject, args);
    }

    public void NarrowShadingPlateScale()
    {
        // Flattens the plate to zero height in 0.0625 s, half the opening time.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.0625f);
        args.Add("scale", new Vector3(1, 0, 1));
        iTween.ScaleTo(ShadingPlate.gameObject, args);
    }

    public void SetDiamondScaleNarrow(Image mImage)
    {
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeInOutBounce);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.25);
        args.Add("scale", new Vector3(0.25f, 0.25f, 1));
        iTween.ScaleTo(mImage.gameObject, args);
    }

    public void SetSelect(Button button)
    {
        // Keeps the controller's currentButton in step with the button the UI has selected.
        button.Select();
        pauseMenuController.currentButton = button;

    }
    public void EnlargeShadingPlateScale2()
    {
        // A faster variant used from OnEnable: 0.02 s up, then 0.02 s down through
        // NarrowShadingPlateScale2, without activating the quad.
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.02f);
        args.Add("scale", new Vector3(1, 1, 1));
        args.Add("oncomplete", "NarrowShadingPlateScale2");
        args.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(ShadingPlate.gameObject, args);
    }

    public void NarrowShadingPlateScale2()
    {
        Hashtable args = new Hashtable();
        args.Add("easeType", iTween.EaseType.easeOutQuad);
        args.Add("ignoretimescale", true);
        args.Add("time", 0.02f);
        args.Add("scale", new Vector3(1, 0, 1));
        iTween.ScaleTo(ShadingPlate.gameObject, args);

    }
}

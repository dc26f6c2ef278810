/*
 * Keeps a group of button backgrounds and labels consistent: it resets other backgrounds' scale,
 * highlights one label, and restores every default when disabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonBgSet : MonoBehaviour
{
    public RectTransform[] buttonBgs;
    public Text[] texts;
    public ButtonBgSet()
    {

    }

    /// <summary>
    /// The passed background is skipped, so whatever scale the caller gave it is kept while all
    /// others return to 1.
    /// </summary>
    public void SetTo1(RectTransform mRectTransform)
    {
        foreach (var page in buttonBgs)
        {
            if (page == mRectTransform)
            {
                continue;
            }
            page.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Exactly one label turns white; if mText is not in the array, all labels turn black.
    /// </summary>
    public void SetToWhite(Text mText)
    {
        foreach (var page in texts)
        {
            if (page == mText)
            {
                page.color = Color.white;
            }
            else
            {
                page.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Restores default scale and color so the group looks unselected when re-enabled.
    /// </summary>
    private void OnDisable()
    {
        foreach (var page in buttonBgs)
        {
            page.localScale = new Vector3(1, 1, 1);
        }
        foreach (var page in texts)
        {
            page.color = Color.black;
        }
    }
}

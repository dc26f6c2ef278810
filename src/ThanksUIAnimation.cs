/*
 * Highlights the focused item on the thanks screen. SetScaleNarrow restores the previously focused
 * image, moves the single selection frame onto the new item's parent and shrinks the image.
 * SetScaleEnlarge returns an image to full size and black text. currentImageObj and lastImageObj
 * track the focus change across these calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ThanksUIAnimation : MonoBehaviour {
	public JumpToWebPage jumpToWebPage;
	private GameObject currentImageObj;
	private GameObject lastImageObj;
	private Transform SelectionFramTargetPosition;
	public GameObject SelectionFram;
	/// <summary>
	/// The move sound plays only when this is non-zero; this class never changes it.
	/// </summary>
	public int times=0;

	public void SetScaleNarrow(Image mImage)
	{
        lastImageObj = currentImageObj;
        currentImageObj = mImage.gameObject;
        if (lastImageObj != null && lastImageObj != currentImageObj)
        {
            lastImageObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;
        }
        MoveToSelectedButton(mImage);
		Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.easeOutQuad);
		args.Add("ignoretimescale", true);
		args.Add("time", 0.02f);
		args.Add("scale", new Vector3(0.97f, 0.945f, 1));
		iTween.ScaleTo(mImage.gameObject, args);
	}
	public void SetScaleEnlarge(Image mImage)
	{
		mImage.transform.parent.GetComponentInChildren<Text> ().color = Color.black;
		// Inactive images get their scale set directly and return without a tween.
		if (!mImage.gameObject.activeInHierarchy)
		{
			mImage.rectTransform.localScale = new Vector3 (1, 1, 1);
			return;
		}
        Hashtable args = new Hashtable();
		args.Add("easeType", iTween.EaseType.easeOutQuad);
		args.Add("ignoretimescale", true);
		args.Add("time", 0f);
		args.Add("scale", new Vector3(1, 1, 1));
		iTween.ScaleTo(mImage.gameObject, args);
	}


	public void MoveToSelectedButton(Image mImage)
	{
		if(times!=0)
		{
			UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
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
		FontColorToWhite(mImage);
		SelectionFram.transform.parent = mImage.transform.parent;
		// The frame is centred on the parent rather than on the image's own position.
		SelectionFram.transform.localPosition = Vector3.zero;
		SelectionFram.transform.SetAsLastSibling();
	}
	public void FontColorToWhite(Image mImage)
	{
		Debug.Log(SelectionFram.transform.localPosition);
		mImage.transform.parent.GetComponentInChildren<Text>().color = Color.white;
		// Same black reset as in SetScaleNarrow, repeated after the new text turns white.
		if (lastImageObj != null && lastImageObj != currentImageObj)
		{
			lastImageObj.transform.parent.GetComponentInChildren<Text>().color = Color.black;
		}
	}
	public void SetButtonSelect(Button button)
	{
		button.Select();
		// Records the button on jumpToWebPage as well as selecting it.
		jumpToWebPage.currentButton = button;
	}
}

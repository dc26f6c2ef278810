/*
 * Opens a button's sprite as an enlarged image on a backdrop, then animates it back to the button
 * on cancel. CreateAndMoveImage copies the sprite and label, places the image and text at the
 * button, and tweens them to the configured open pose. AnimationEnd sets isReturn when that
 * finishes; only then does Update let Cancel or Escape call MoveBackImage. MoveBackImage tweens
 * back, and on completion the button is reselected and the backdrop hidden. The image is added to
 * mainMenuController.orderList on opening and removed on closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetImage : MonoBehaviour {
	public GameObject bg;
	public Image image;
	public Transform mTransform_01;
	public Transform mTransform_02;
	private Sprite sprite;
	[Space(10)]
	public Vector3 rotation_01 ;
	public Vector3 position_01;
	public Vector3 scale_01;
	[Space(10)]
	public Vector3 rotation_02;
	public Vector3 position_02;
	public Vector3 scale_02;
	[Space(10)]
	public float time;
	public float delayTime;
	[Space(10)]
	public Text text;
	public Vector3 textTargetPosition = new Vector3(90, 150, 0);
	Button button;
	public MainMenuController mainMenuController;
	/// <summary>
	/// AnimationEnd sets this once the opening tween completes and clears it when the closing tween
	/// completes. Update acts on Cancel only while it is true.
	/// </summary>
	private bool isReturn;
	public UIAnimations uiAnimations;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Either the mapped Cancel input or the Escape key triggers the return.
        if (HardInputManager.instance.getKeyDown("Cancel",false) || Input.GetKeyDown(KeyCode.Escape))
        {
			if(isReturn)
			{
				MoveBackImage();
			}
        }
	}
   
	private string cancelStr="Cancel";
	public void CreateAndMoveImage(Button mButton)
	{	
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        
		button = mButton;
			// Buttons without a sprite get only the sound and the stored button reference.
			if(mButton.image.sprite!=null)
			{
			uiAnimations.EnlargeShadingPlateScale();
			isReturn = false;
			mTransform_02 = mButton.transform;
			sprite = mButton.image.sprite;
			image.sprite=sprite;
			image.transform.position = mButton.transform.position;
			text.transform.position = mButton.transform.position;
			// Remembers the local position the image takes at the button; the closing tween
			// returns to it.
			position_02 = image.transform.localPosition;

			bg.gameObject.SetActive(true);
			// Takes x and y from position_01 and keeps the image's current z.
			Vector3 position_01_new = new Vector3(position_01.x, position_01.y, image.transform.position.z);
		
			RotationAndScaleAnimation (rotation_01, scale_01, position_01_new, false);
			// The label text comes from the button's child named Content.
			text.GetComponent<I18NUI>().setText(mButton.transform.Find("Content").GetComponent<Text>().text);
			EnlargeText(new Vector3(1,1,1), textTargetPosition);
			image.GetComponent<Button>().Select();
			mainMenuController.orderList.Add(image.gameObject);
			}
	}

	public void MoveBackImage()
	{
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        uiAnimations.EnlargeShadingPlateScale();
		Vector3 position_02_new;
		Vector3 _position02 = mTransform_02.position;
		position_02_new = new Vector3(_position02.x, mTransform_02.position.y, image.transform.position.z);
		// The position target is position_02, the stored local start, so the image returns to
		// where it opened. The text shrinks to zero scale at the same spot.
		RotationAndScaleAnimation (rotation_02, scale_02, position_02, true);
		EnlargeText(new Vector3(0, 0, 0), position_02);
		mainMenuController.orderList.Remove(image.gameObject);
	}

	public void RotationAndScaleAnimation(Vector3 mRotation,Vector3 mScale,Vector3 mPosition,bool isEnd)
	{
		// One table feeds all three tweens, so rotation, scale and move share the same time, delay
		// and callbacks. isEnd is passed as the completion parameter so AnimationEnd knows which
		// direction finished.
		Hashtable args = new Hashtable();
		args.Add("rotation", mRotation);
		args.Add("scale", mScale);
		args.Add("position", mPosition);
		args.Add("islocal",true);
		args.Add("time", time);
		args.Add("delay", delayTime);
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("loopType", iTween.LoopType.none);
		args.Add("onstart", "AnimationStart");
		args.Add("onstartparams", 5f);
		args.Add("onstarttarget", gameObject);
		args.Add("oncomplete", "AnimationEnd");
		args.Add("oncompleteparams", isEnd);
		args.Add("oncompletetarget", gameObject);
		args.Add("onupdate", "AnimationUpdate");
		args.Add("onupdatetarget", gameObject);
		args.Add("onupdateparams", true);
		
		iTween.RotateTo (image.gameObject, args);
		iTween.ScaleTo(image.gameObject, args);
		iTween.MoveTo(image.gameObject, args);
	}
	public void AnimationEnd(bool mBool)
	{
		// false marks the end of the opening tween; true marks the end of the closing one.
		if (mBool == false)
		{
			isReturn = true;
		} else
		{
			button.Select();
			bg.gameObject.SetActive(false);
			isReturn = false;
		}
	}
    
	public void EnlargeText(Vector3 mScale,Vector3 mPosition)
	{
		// Uses the same time and delay as the image tweens, so the label moves in step with the
		// image.
		Hashtable args = new Hashtable();
		args.Add("scale", mScale);
		args.Add("position", mPosition);
		args.Add("islocal", true);
		args.Add("time", time);
		args.Add("delay", delayTime);
		args.Add("easeType", iTween.EaseType.linear);
		args.Add("loopType", iTween.LoopType.none);
		iTween.ScaleTo(text.gameObject, args);
		iTween.MoveTo(text.gameObject, args);
	}
}

/*
 * Shows a zoomed view of a button's picture. CreateAndMoveImage copies the button's sprite and
 * label, starts the shared image at the button's position, tweens it to the inspector rotation,
 * scale and position, and shows the background. When that tween completes, AnimationEnd marks the
 * view open. A cancel press in Update then runs MoveBackImage, which tweens the image back. On
 * completion it reselects the original button and hides the background. The isReturn flag here and
 * the one on the child ReturnInterface are always set opposite to each other.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ViewPicture : MonoBehaviour {
    public iTween.EaseType easeType = iTween.EaseType.linear;
    [Space(10)]
    public float time = 0.5f;
    public GameObject bg;
    public Image image;
    public Transform mTransform_01, mTransform_02;
    private Sprite sprite;
    [Space(10)]
    public Vector3 rotation_01;
    public Vector3 position_01, scale_01;
    [Space(10)]
    public Vector3 rotation_02;
    public Vector3 position_02, scale_02;
    public float delayTime;
    [Space(10)]
    public Text text;
    public Vector3 textTargetPosition;
    private Button button;

    private ReturnInterface returnInterface;
    private bool isReturn;
    // Start is called before the first frame update
    void Start () {
        // AnimationEnd writes to this component on every completion, so a ReturnInterface must
        // exist among the children.
        returnInterface = GetComponentInChildren<ReturnInterface> ();
    }

    // Update is called once per frame
    void Update () {
        // Acts only on the frame a cancel is pressed (MenuManager.canCancel).
        if (MenuManager.canCancel == false) {
            return;
        }
        // isReturn turns true only after the opening tween completes, so a cancel during that
        // tween does nothing here.
        if (isReturn == true) {
            MoveBackImage ();
        }
    }

    public void CreateAndMoveImage (Button mButton) {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        button = mButton;
        // A button without a sprite still plays the sound and is stored, but nothing opens.
        if (mButton.image.sprite != null) {
            mTransform_02 = mButton.transform;
            sprite = mButton.image.sprite;
            image.sprite = sprite;
            image.transform.position = mButton.transform.position;
            text.transform.position = mButton.transform.position;
            // The image's local position, taken right after it is placed on the button, is the
            // spot MoveBackImage returns it to.
            position_02 = image.transform.localPosition;

            bg.gameObject.SetActive (true);
            Vector3 posTemp = new Vector3 (position_01.x, position_01.y, image.transform.position.z);
            RotationAndScaleAnimation (rotation_01, scale_01, posTemp, false);
            // The label comes from a child named Content with a Text component, and the button
            // must have both.
            text.GetComponent<I18NUI> ().setText (mButton.transform.Find ("Content").GetComponent<Text> ().text);
            EnlargeText (Vector3.one, textTargetPosition);
            // Selecting the image moves UI focus off the original button. AnimationEnd gives focus
            // back when the view closes.
            image.GetComponent<Button> ().Select ();
        }
    }

    public void MoveBackImage () {
        UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
        Vector3 tempV3 = mTransform_02.position;
        Vector3 posTemp = new Vector3 (tempV3.x, mTransform_02.position.y, image.transform.position.z);
        // The return target is position_02 captured at open, with rotation_02 and scale_02 coming
        // from the inspector.
        RotationAndScaleAnimation (rotation_02, scale_02,position_02, true);
        // Scaling the text to zero hides it while it moves back with the image.
        EnlargeText (Vector3.zero, position_02);
    }

    /// <summary>
    /// The three tweens share one table, so they run with the same time, delay and ease. Each one
    /// carries the completion callback, so AnimationEnd runs once per tween.
    /// </summary>
    public void RotationAndScaleAnimation (Vector3 mRotation, Vector3 mScale, Vector3 mPosition, bool isEnd) {
        Hashtable hash = new Hashtable ();
        hash.Add ("rotation", mRotation);
        hash.Add ("scale", mScale);
        hash.Add ("position", mPosition);
        hash.Add ("islocal", true);
        hash.Add ("time", time);
        hash.Add ("delay", delayTime);
        hash.Add ("easeType", easeType);
        hash.Add ("loopType", iTween.LoopType.none);
        hash.Add ("onstart", "AnimationStart");
        hash.Add ("onstartparams", 5.0f);
        hash.Add ("onstarttarget", gameObject);
        hash.Add ("oncomplete", "AnimationEnd");
        // isEnd reaches AnimationEnd so it can tell the closing tween (true) from the opening one
        // (false).
        hash.Add ("oncompleteparams", isEnd);
        hash.Add ("oncompletetarget", gameObject);
        hash.Add ("onupdate", "AnimationUpdate");
        hash.Add ("onupdatetarget", gameObject);
        hash.Add ("onupdateparams", true);

        iTween.RotateTo (image.gameObject, hash);
        iTween.ScaleTo (image.gameObject, hash);
        iTween.MoveTo (image.gameObject, hash);
    }

    public void AnimationEnd (bool mBool) {
        if (mBool == false) {
            isReturn = true;
            returnInterface.isReturn = false;
        } else {
            button.Select ();
            bg.gameObject.SetActive (false);
            isReturn = false;
            returnInterface.isReturn = true;
        }
    }

    /// <summary>
    /// These text tweens carry no callbacks, so only the image tweens change the open or closed
    /// state.
    /// </summary>
    public void EnlargeText (Vector3 mScale, Vector3 mPosition) {
        Hashtable hash = new Hashtable ();
        hash.Add ("scale", mScale);
        hash.Add ("position", mPosition);
        hash.Add ("islocal", true);
        hash.Add ("time", time);
        hash.Add ("delay", delayTime);
        hash.Add ("easeType", easeType);
        hash.Add ("loopType", iTween.LoopType.none);
        iTween.ScaleTo (text.gameObject, hash);
        iTween.MoveTo (text.gameObject, hash);
    }
}

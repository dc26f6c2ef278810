/*
 * Plays an animation clip chosen by a menu button's label, hides other scene objects while it
 * runs, and restores the menu afterwards. SetVideoClip stores the matching VideoSettings in
 * mVideoSettings and remembers which button to reselect, and Update polls each frame for the
 * clip's end. Under the old pause menu, the first two clips show a title for seven real-time
 * seconds, then bring back the main camera and call Back. Later clips open the credits window
 * instead and wait for canBackTrue. Under the new pause menu, an ended clip or a cancel input
 * calls Back directly. While a title sequence runs, canBack is false and Back does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AnimationUIVideoPlayer : MonoBehaviour
{
    public VideoSettings[] videoSettings;
    public VideoText[] videoTexts;
    public VideoSettings mVideoSettings;

    [Header("播放动画片时需要被隐藏的游戏对象")]
    public GameObject[] objsToBeHidden;

    private Button button;

    private bool judgeEnd;

    [HideInInspector]
    public bool canBack = true;
    private CloseMainCamera closeMainCamera;

    public GameObject CreditWindow;

    public GameObject stopAll;
    public GameObject teamWindow;

    void Start()
    {

    }

    /// <summary>
    /// Finds the clip whose asset name equals the label text. The button is read from the label's
    /// parent, so the label must sit directly under a Button. If no clip matches, nothing changes.
    /// </summary>
    public void SetVideoClip(Text mText)
    {
        foreach (var vedio in videoSettings)
        {
            if (vedio.clip.name == mText.text)
            {
                ObjsActiveSelf(true);
                vedio.gameObject.SetActive(true);
                stopAll.SetActive(true);
                mVideoSettings = vedio;
                button = mText.transform.parent.GetComponent<Button>();
                // judgeEnd lets Update react to the end of this clip once, and Update clears it
                // after acting.
                judgeEnd = true;
                return;
            }
        }
    }
    void Update()
    {
        if (!GameUI.instance.useNewPauseMenu)
        {
            if (mVideoSettings != null)
            {
                if (mVideoSettings.isEnded && judgeEnd)
                {
                    for (int i = 0; i < videoSettings.Length; i++)
                    {
                        if (mVideoSettings == videoSettings[i])
                        {
                            mVideoSettings.gameObject.SetActive(false);
                            closeMainCamera = videoSettings[i].GetComponent<CloseMainCamera>();

                            // Indices 0 and 1 get the title-and-camera sequence. Any later index,
                            // for example 2, opens the credits window instead.
                            if (i < 2)
                            {
                                closeMainCamera.SwitchCamera(false);
                                // Back returns early until OpenMainCamera or canBackTrue sets this
                                // again.
                                canBack = false;
                                videoTexts[i].showTitle();

                                StartCoroutine(CloseVideoText(videoTexts[i]));
                            }
                            else
                            {
                                CreditWindow.SetActive(true);
                            }

                            judgeEnd = false;
                        }
                    }
                }
            }
        }
        else
        {
            if (mVideoSettings != null)
            {
                if (mVideoSettings.isEnded || MenuManager.canCancel)
                {
                    Back();
                }
            }
        }
    }

    /// <summary>
    /// Hides the current clip, shows the hidden objects again, closes the overlays and, after a
    /// short delay, reselects the button that started playback.
    /// </summary>
    public void Back()
    {
        if (!canBack)
        {
            return;
        }

        if (mVideoSettings != null)
        {
            mVideoSettings.gameObject.SetActive(false);
            mVideoSettings = null;
        }
        ObjsActiveSelf(false);
        stopAll.SetActive(false);
        teamWindow.SetActive(false);

        StartCoroutine(SelectButton());
    }

    /// <summary>
    /// Passing true hides every listed object and false shows them all; an empty array leaves
    /// everything as it is.
    /// </summary>
    public void ObjsActiveSelf(bool ifHidden)
    {
        if (objsToBeHidden.Length <= 0)
        {
            return;
        }

        if (ifHidden)
        {
            foreach (var obj in objsToBeHidden)
            {
                obj.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (var obj in objsToBeHidden)
            {
                obj.gameObject.SetActive(true);
            }
        }
    }

    IEnumerator SelectButton()
    {
        // This wait uses scaled time, unlike the two coroutines below. button is the one stored by
        // the last SetVideoClip call.
        yield return new WaitForSeconds(0.1f);
        button.Select();
    }

    IEnumerator CloseVideoText(VideoText videoText)
    {
        // Unscaled time lets the title sequence finish even while the game is paused: seven
        // seconds of title, then one more second before the camera returns.
        yield return new WaitForSecondsRealtime(7);
        videoText.hideTitle();
        StartCoroutine(OpenMainCamera());
    }

    IEnumerator OpenMainCamera()
    {
        yield return new WaitForSecondsRealtime(1f);
        closeMainCamera.SwitchCamera(true);
        canBack = true;
        Back();
    }

    /// <summary>
    /// Called when the credits audio ends. closeMainCamera must already have been set by Update for
    /// the clip that ended.
    /// </summary>
    public void canBackTrue()
    {
        closeMainCamera.SwitchCamera(true);
        CreditWindow.SetActive(false);
        canBack = true;
        Back();
    }
}

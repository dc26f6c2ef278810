/*
 * Configures one Cinemachine virtual camera shot: activate enables the camera, restarts SWS spline
 * movers on its LookAt target and on its Follow rig or own transform, and, with autoFinish,
 * schedules deactivate either after finishDelay or on the last event of a chosen spline.
 * CameraNotifier, added to the brain by Start, drives commence, finalize and the four transition
 * delegates, which in turn set focused. getCameraSequencer maps a camera to its sequencer or to a
 * shared default whose fields keep their declared values.
 */
using UnityEngine;
using System.Collections.Generic;
using SWS;
using Cinemachine;
using DG.Tweening;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class CameraSequencer : MonoBehaviour
{
    public enum Usage
    {
        Default, Player, Puzzle,
    }
    public delegate void TransitionDelegate(CinemachineVirtualCamera otherCam);


    public bool startOnEnable = true;
    public bool autoFinish = true;
    public float finishDelay;
    public Usage usage = Usage.Default;
    
    /// <summary>
    /// disableInput applies while this camera is active with no blend; disableInputInTransition
    /// applies while blending into or out of it.
    /// </summary>
    public bool disableInput = true;
    public bool disableInputInTransition = true;

    public CinemachineVirtualCamera cmCam;
    public bool hasTarget = false;
    public bool hasTargetPath = false;
    public bool hasRig = false;
    public bool hasMovementPath = false;
    
    private CinemachineBrain brain;
    public TransitionDelegate OnTransitionFromOtherBegan;
    public TransitionDelegate OnTransitionFromOtherEnded;
    public TransitionDelegate OnTransitionToOtherBegan;
    public TransitionDelegate OnTransitionToOtherEnded;

    private static GameObject defaultGO = null;
    private static CameraSequencer tempCamSeq = null;
    private static CameraSequencer _defaultValue = null;
    /// <summary>
    /// The default lives on a GameObject created inactive, so Unity runs none of its OnEnable logic
    /// and it never enables a camera; it only supplies default settings.
    /// </summary>
    public static CameraSequencer defaultValue
    {
        get
        {
            if (_defaultValue == null)
            {
                defaultGO = new GameObject("DefaultSequencer");
                defaultGO.SetActive(false);
                _defaultValue = defaultGO.AddComponent<CameraSequencer>();
            }
            return _defaultValue;
        }
    }
    public static CameraSequencer getCameraSequencer(CinemachineVirtualCamera cmCam)
    {
        if (cmCam == null)
        {
            return CameraSequencer.defaultValue;
        }
        // tempCamSeq is a static scratch slot reused by every lookup.
        tempCamSeq = cmCam.GetComponent<CameraSequencer>();
        if (tempCamSeq == null)
        {
            return CameraSequencer.defaultValue;
        }

        return tempCamSeq;
    }


    public bool running
    {
        get;
        private set;
    }
    public bool focused
    {
        get;
        private set;
    }

    /// <summary>
    /// Each instance starts with its own handlers in the delegates, so Invoke on them meets a
    /// non-null list unless a caller replaces them.
    /// </summary>
    private CameraSequencer()
    {
        OnTransitionFromOtherBegan += OnFromBegan;
        OnTransitionFromOtherEnded += OnFromEnded;
        OnTransitionToOtherBegan += OnToBegan;
        OnTransitionToOtherEnded += OnToEnded;
    }

    
    // Use this for initialization
    void OnEnable()
    {
        init();

        if (startOnEnable)
        {
            activate();
        }
        else
        {
            deactivate();
        }
    }
	

    void OnFromBegan(CinemachineVirtualCamera otherCam)
    {
        
    }
    void OnFromEnded(CinemachineVirtualCamera otherCam)
    {
        // focused becomes true when a blend into this camera ends and false when a blend away from
        // it begins.
        focused = true;
    }
    void OnToBegan(CinemachineVirtualCamera otherCam)
    {
        focused = false;
    }
    void OnToEnded(CinemachineVirtualCamera otherCam)
    {

    }
    

    void Start()
    {
        this.brain = CinemachineCore.Instance.FindPotentialTargetBrain(this.cmCam);

        // Ensures the brain that shows this camera carries a CameraNotifier, adding it only once.
        if (this.brain.GetComponent<CameraNotifier>() == null)
            this.brain.gameObject.AddComponent<CameraNotifier>();
    }

	
	void init()
	{
        // cmCam may be set in the inspector; otherwise the required component on this object is
        // used.
        if (cmCam == null)
            cmCam = GetComponent<CinemachineVirtualCamera>();
    }

    void assignFinishEvent(splineMove spline)
    {
        List<UnityEngine.Events.UnityEvent> events = spline.events;
        foreach (UnityEngine.Events.UnityEvent evt in events)
        {
            // Removing from every event first keeps repeated activate calls from stacking
            // listeners.
            evt.RemoveListener(finishWithDelay);
        }
        
        events[events.Count - 1].AddListener(finishWithDelay);
    }

    public void activate()
    {
        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);
        init();

        cmCam.enabled = true;

        // Only splines timed with TimeValue.time compete; the one with the largest speed value is
        // kept as the spline whose last event ends the shot.
        splineMove longestSpline = null;
        float highestSpeed = 0f;

        splineMove tmpSpline;
        if (hasTargetPath && cmCam.LookAt != null)
        {
            cmCam.LookAt.gameObject.SetActive(true);
            tmpSpline = cmCam.LookAt.GetComponent<splineMove>();
            if (tmpSpline)
            {
                tmpSpline.ResetToStart();
                tmpSpline.StartMove();

                if (tmpSpline.timeValue == TimeValue.time && tmpSpline.speed > highestSpeed)
                {
                    highestSpeed = tmpSpline.speed;
                    longestSpline = tmpSpline;
                }
            }
        }

        // Without a usable rig the movement spline is looked up on this object itself.
        Transform rigTf = transform;
        if (hasRig && cmCam.Follow != null)
        {
            cmCam.Follow.gameObject.SetActive(true);
            rigTf = cmCam.Follow;
        }
        if (hasMovementPath)
        {
            tmpSpline = rigTf.GetComponent<splineMove>();
            if (tmpSpline)
            {
                tmpSpline.ResetToStart();
                tmpSpline.StartMove();

                if (tmpSpline.timeValue == TimeValue.time && tmpSpline.speed > highestSpeed)
                {
                    highestSpeed = tmpSpline.speed;
                    longestSpline = tmpSpline;
                }
            }
        }

        if (autoFinish)
        {
            if (longestSpline == null)
            {
                // With no timed spline, a zero finishDelay leaves the camera running; a positive
                // one deactivates after that many seconds.
                if (finishDelay > 0f)
                    finishWithDelay();
            }
            else
                assignFinishEvent(longestSpline);
        }
    }

    public void deactivate()
    {
        if (cmCam != null)
          cmCam.enabled = false;
    }

    public void commence()
    {
        running = true;
    }
    public void finalize()
    {
        // running is only a flag; commence and finalize do not touch the camera.
        if (running)
        {
            running = false;
        }


    }

    private void finishWithDelay()
    {
        if (finishDelay != 0f)
        {
            // A DOTween sequence waits finishDelay seconds and then calls deactivate; a zero delay
            // deactivates at once.
            Sequence sequence = DOTween.Sequence();

            sequence.AppendInterval(finishDelay);
            sequence.AppendCallback(deactivate);
        }
        else
            deactivate();
    }
}

/*
 * Watches the Cinemachine brain on the same object each frame and turns its camera switches and
 * blend state into calls on each camera's CameraSequencer: finalize and commence on a switch, the
 * four transition delegates at blend start and end, the music state from the new camera's usage,
 * and player input toggling. Null cameras and cameras without a sequencer resolve to the shared
 * default sequencer, so every lookup returns an object.
 */
using UnityEngine;
using Cinemachine;

public class CameraNotifier : MonoBehaviour
{
    // Singleton
    public static CameraNotifier instance;

    /// <summary>
    /// activeCam is the brain's current camera; lastCam is the camera being blended away from, and
    /// equals activeCam once a blend has ended.
    /// </summary>
    private CinemachineVirtualCamera activeCam;
    private CinemachineVirtualCamera lastCam;
    private CinemachineBrain brain;
    private bool isBlending;
    private bool disableInput = false;


    /// <summary>
    /// Awake-based singleton. A newer instance destroys the previous component.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(instance);
        }
        instance = this;
    }


    // Use this for initialization
    void Start ()
    {
	    brain = GetComponent<CinemachineBrain>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        CinemachineVirtualCamera newCam = (CinemachineVirtualCamera)brain.ActiveVirtualCamera;
        bool newCamActivated = false;
        if (activeCam != newCam)
        {
            newCamActivated = true;

            // The outgoing sequencer is finalized before the incoming one is commenced.
            CameraSequencer.getCameraSequencer(lastCam).finalize();
            CameraSequencer.getCameraSequencer(newCam).commence();

            lastCam = activeCam;
            activeCam = newCam;

            CameraSequencer.Usage usage = CameraSequencer.getCameraSequencer(activeCam).usage;
            InteractiveMusic.setCameraState( usage );
        }


        // Runs when the blend flag flips or a new camera arrives; a cut without blending reports
        // IsBlending false, so both Ended delegates fire in the same frame as the switch.
        if (isBlending != brain.IsBlending || newCamActivated)
        {
            CameraSequencer lastCamSeq = CameraSequencer.getCameraSequencer(lastCam);
            CameraSequencer activeCamSeq = CameraSequencer.getCameraSequencer(activeCam);
            if (brain.IsBlending)
            {   
                lastCamSeq.OnTransitionToOtherBegan.Invoke(activeCam);
                activeCamSeq.OnTransitionFromOtherBegan.Invoke(lastCam);
            }
            else
            {
                lastCamSeq.OnTransitionToOtherEnded.Invoke(activeCam);
                activeCamSeq.OnTransitionFromOtherEnded.Invoke(lastCam);

                // Closing the transition here makes later frames pass the same camera as both
                // sides until the next switch.
                lastCam = activeCam;
            }
        }
        isBlending = brain.IsBlending;


        bool lastCamDisableInput = CameraSequencer.getCameraSequencer(lastCam).disableInputInTransition;
        bool newCamDisableInput = CameraSequencer.getCameraSequencer(activeCam).disableInputInTransition;
        // While blending, input is disabled if either camera asks for it in transitions; otherwise
        // the active camera's disableInput decides. E.g. last true and new false while blending
        // gives true.
        bool newDisableInput = isBlending ?
            lastCamDisableInput ? true : newCamDisableInput
            : CameraSequencer.getCameraSequencer(activeCam).disableInput;
        
        // Const is called only when the computed value changes, not every frame.
        if (disableInput != newDisableInput)
        {
            disableInput = newDisableInput;
            if (disableInput)
                Const.PlayerDisableInput();
            else
                Const.PlayerEnableInput();
        }
	}

}

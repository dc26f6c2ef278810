/*
 * Keeps this tracker parented to the player at a height-based offset and toggles between a
 * look-at-player and a shoot Cinemachine camera. Awake pulls both cameras from the root Camera
 * object's ThirdPersonCamera and the brain from the main camera. FixedUpdate, also callable
 * through UpdateTrackerPos, snaps the tracker to the shoot offset during archery and eases it back
 * otherwise, switching cameras only while the brain is not blending.
 */
using UnityEngine;
using Cinemachine;

public class PlayerTracker : MonoBehaviour
{
    public GameObject player;
    [Space]
    public string leftTriggerName;
    public string rightTriggerName;
    [Space]
    public GameObject lookPlayerCamera;
    public Vector3 lookOffset;
    public GameObject shootCamera;
    public Vector3 shootOffset;

    public float lerpSpeed;


    private CinemachineBrain cineBrain;
    private CinemachineVirtualCamera shootVirtualCamera;
    private CinemachineVirtualCamera lookPlayerVirtualCamera;
    private const float TARGETING_THRESHOLD = 0.5f;
    private CapsuleCollider playerCapsule;
    /// <summary>
    /// Cleared when the shoot camera sits within 1 unit of the aim point, so shootOffset is then
    /// skipped.
    /// </summary>
    private bool ifCanOffset = true;

    void Awake()
    {
        Transform inGameCamera = transform.Find("/Camera");

        cineBrain = Camera.main.GetComponent<CinemachineBrain>();

        lookPlayerCamera = inGameCamera.GetComponent<ThirdPersonCamera>().lookPlayerCamera;
        shootCamera = inGameCamera.GetComponent<ThirdPersonCamera>().shootCamera;

        lookPlayerVirtualCamera = lookPlayerCamera.GetComponent<CinemachineVirtualCamera>();
        shootVirtualCamera = shootCamera.GetComponent<CinemachineVirtualCamera>();

        transform.localPosition = Vector3.up * 1.40f;
        playerCapsule = player.GetComponent<CapsuleCollider>();
    }

    void FixedUpdate()
    {
        // Aim point above the player's pivot: lookOffset raised by the capsule height, e.g. height
        // 2 and lookOffset (0,0.5,0) give (0,2.5,0).
        Vector3 middleOffset = lookOffset;
        middleOffset.y += playerCapsule.height;


        if (PlayerConst.rIsArcheryState)
        {
            if (transform.parent == null)
            {
                transform.SetParent(player.transform);
                transform.rotation = player.transform.rotation;
            }

            transform.localPosition = middleOffset;

            if (ifCanOffset) {transform.localPosition += shootOffset;}

            // to trans
            if ((CinemachineVirtualCamera)cineBrain.ActiveVirtualCamera == lookPlayerVirtualCamera &&
            (CinemachineVirtualCamera)cineBrain.ActiveVirtualCamera != shootVirtualCamera &&
            !cineBrain.IsBlending)
            {
                // Reached only while the brain rests on the look camera and is not blending; this
                // swap starts the move to the shoot camera.
                lookPlayerCamera.SetActive(false);
                shootCamera.SetActive(true);

                // Compares the aim point in world space (offset added without rotation) with the
                // shoot camera's position to decide whether later steps add shootOffset.
                float dis = Vector3.Distance(player.transform.position + middleOffset, shootCamera.transform.position);

                if (dis > 1.0f)
                {
                    ifCanOffset = true;
                }
                else
                {
                    ifCanOffset = false;
                }
                
            }
        }
        else if ((CinemachineVirtualCamera)cineBrain.ActiveVirtualCamera != lookPlayerVirtualCamera &&
            (CinemachineVirtualCamera)cineBrain.ActiveVirtualCamera == shootVirtualCamera &&
            !cineBrain.IsBlending)
        {
            if (transform.parent == null)
            {
                transform.SetParent(player.transform);
                transform.rotation = player.transform.rotation;
            }

            // Eases toward the aim point by fixedDeltaTime*lerpSpeed per step; lerpSpeed 5 with a
            // 0.02 step closes 10% of the gap.
            transform.localPosition = Vector3.Lerp(transform.localPosition, middleOffset, Time.fixedDeltaTime * lerpSpeed);

            lookPlayerCamera.SetActive(true);
            shootCamera.SetActive(false);
            
        }
        else
        {
            if (transform.parent == null)
            {
                transform.SetParent(player.transform);
                transform.rotation = player.transform.rotation;
            }

            transform.localPosition = Vector3.Lerp(transform.localPosition, middleOffset, Time.fixedDeltaTime * lerpSpeed);
        }
    }
    


    public void UpdateTrackerPos()
    {
        FixedUpdate();
    }




}

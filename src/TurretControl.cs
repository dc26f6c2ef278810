/*
 * Turns a turret object with the left stick inside set yaw and pitch limits, viewed through a
 * Cinemachine virtual camera that rides along. Start builds a dummy child at the turret's position
 * with the camera anchor under it. Update rotates the dummy and copies its world rotation to the
 * turret, and the camera follows because it hangs under the dummy. Input is ignored while locked
 * or while the CameraSequencer is not focused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurretControl : MonoBehaviour
{

    public GameObject turret;
    public Camera cam;
    [Range(-180.0f, 180.0f)]
    public float minYRotation = -180.0f;
    [Range(-180.0f, 180.0f)]
    public float maxYRotation = 180.0f;
    [Range(-89.0f, 89.0f)]
    public float minXRotation = -89.0f;
    [Range(-89.0f, 89.0f)]
    public float maxXRotation = 89.0f;
    public float yRotSpeed = 25.0f;
    public float xRotSpeed = 25.0f;
    public bool locked = false;
    public Vector3 camOffset;

    // private
    private float h;
    private float v;
    private GameObject horizontalRot, verticalRot, dummy;
    private GameObject camAnchor;
    private Camera lastCam;
    private Cinemachine.CinemachineVirtualCamera cmCam;
    private CameraSequencer camSeq;

    void OnEnable()
    {
        // Enabling or disabling this component switches the virtual camera on or off with it.
        lastCam = Camera.main;
        if (cmCam != null) cmCam.enabled = true;
    }

    void OnDisable()
    {
        if (cmCam != null) cmCam.enabled = false;
    }

    void Start()
    {
        dummy = new GameObject("dummy");
        dummy.transform.parent = transform;
        dummy.transform.position = turret.transform.position;
        dummy.transform.localRotation = Quaternion.identity;

        camAnchor = new GameObject("turretCamAnchor");
        camAnchor.transform.parent = dummy.transform;
        camAnchor.transform.localPosition = camOffset;
        camAnchor.transform.localRotation = Quaternion.identity;
        cmCam = camAnchor.AddComponent<Cinemachine.CinemachineVirtualCamera>();
        camSeq = camAnchor.AddComponent<CameraSequencer>();
        camSeq.disableInput = false;

        transformCamera();
    }

    private void updateInput()
    {
        h = HardInputManager.instance.getAxis("LeftStickXAxis");
        v = HardInputManager.instance.getAxis("LeftStickYAxis");
    }

    void Update()
    {

        if (locked) return;
        if (!camSeq.focused) return;

        updateInput();

        // set rotation
        float newHorAngle = dummy.transform.localEulerAngles.y;
        float newVerAngle = -dummy.transform.localEulerAngles.x;

        // At full stick, 25 degrees per second and 60 fps, this adds about 0.42 degrees per frame.
        newHorAngle += yRotSpeed * Time.deltaTime * h;
        newHorAngle = Math3d.NormalizedDegAngle(newHorAngle);
        if (newHorAngle > maxYRotation) newHorAngle = maxYRotation;
        if (newHorAngle < minYRotation) newHorAngle = minYRotation;

        newVerAngle += xRotSpeed * Time.deltaTime * v;
        newVerAngle = Math3d.NormalizedDegAngle(newVerAngle);
        if (newVerAngle > maxXRotation) newVerAngle = maxXRotation;
        if (newVerAngle < minXRotation) newVerAngle = minXRotation;

        // Keeping the dummy at the turret's position keeps the camera offset measured from the
        // turret.
        dummy.transform.position = turret.transform.position;
        dummy.transform.localEulerAngles = new Vector3(-newVerAngle, newHorAngle, 0);

        turret.transform.rotation = dummy.transform.rotation;

        transformCamera();
    }

    private void transformCamera()
    {
        camAnchor.transform.localPosition = camOffset;
    }

    public void syncRotation()
    {
        // Copies a rotation set elsewhere into the dummy, so the next Update starts from it
        // instead of snapping back.
        dummy.transform.rotation = turret.transform.rotation;
        transformCamera();
    }

    /// <summary>
    /// lock input for 0.8f second
    /// </summary>
    public void temporaryLock()
    {
        StartCoroutine(coroutineLock());
    }

    private System.Collections.IEnumerator coroutineLock()
    {
        locked = true;
        yield return new WaitForSeconds(0.8f);
        locked = false;
    }
}

/*
 * Keeps a UI element on a Canvas over a world-space target. Each LateUpdate it projects the target
 * position plus offset3D through the main camera and divides by the canvas scale factor. Children
 * are hidden while that point is behind the camera. With autoDestroy, a destroyed target destroys
 * this object, and an inactive target deactivates it and parents it under the target.
 */
using UnityEngine;

public class FollowWorldPosition : MonoBehaviour
{

    public GameObject targetGO;
    [Tooltip("Destroy when target GO is null")]
    public bool autoDestroy = true;
    public Vector3 offset3D;

    private Canvas canvas;
    private Camera srcCamera;
    private bool hidden;
    void Start()
    {
        canvas = GetComponentInParent<Canvas>();
        if (canvas != null)
        {
            srcCamera = Camera.main;
        }
        else
            Debug.LogError("GameObject needs to be descendant of a Canvas.");

    }

    void LateUpdate()
    {
        if (canvas == null)
            return;
        
        if (targetGO == null && autoDestroy)
        {
            Destroy(gameObject);
            return;
        }

        if (targetGO == null)
            return;

        if (!targetGO.activeInHierarchy && autoDestroy)
        {
            gameObject.SetActive(false);
            gameObject.transform.SetParent(targetGO.transform);
        }
            

        Vector3 screenPos = srcCamera.WorldToScreenPoint(targetGO.transform.position + offset3D);

        // A z below zero means behind the camera. Children are toggled only when the side changes,
        // and a z of exactly 0 keeps the current state.
        if (screenPos.z < 0)
        {
            if (!hidden)
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
                hidden = true;
            }

        }
        else if (screenPos.z > 0)
        {
            if (hidden)
            {
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(true);
                }
                hidden = false;
            }
        }

        if (hidden)
        {
            return;
        }
        transform.localPosition = screenPos / canvas.scaleFactor;
    }
}

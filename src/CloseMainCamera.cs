/*
 * Hides the linked camera while enabled and shows it when disabled; SwitchCamera sets it directly.
 */
using UnityEngine;

public class CloseMainCamera : MonoBehaviour
{
    public GameObject cameraObj;

    public void SwitchCamera(bool alive)
    {
        cameraObj.SetActive(alive);
    }


    void OnEnable()
    {
        SwitchCamera(false);
    }

    void OnDisable()
    {
        SwitchCamera(true);
    }
}

using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Set();
    }
    void Set()
    {
        // Depth is switched on only when no mode is set, so any flags already present stay as they
        // are.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}

/*
 * Draws the attached camera's frames in wireframe, restoring normal rendering afterwards.
 */
using UnityEngine;

public class WireFrame : MonoBehaviour
{

    void OnPreRender()
    {
        GL.wireframe = true;
    }

    void OnPostRender()
    {
        GL.wireframe = false;
    }
}

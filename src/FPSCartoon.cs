/*
 * Counts frames over windows of about one second and draws the last window's count as an FPS label
 * in the top-left corner.
 */
using UnityEngine;

public class FPSCartoon : MonoBehaviour
{
    float timeleft;  // Left time for current interval
    float fps;
    int frames = 0;

    readonly GUIStyle guiStyleHeader = new GUIStyle();

    void Awake()
    {
        guiStyleHeader.fontSize = 14;
        guiStyleHeader.normal.textColor = new Color(1, 1, 1);
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 30, 30), "FPS: " + (int)fps, guiStyleHeader);
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        frames++;

        // The count is not divided by elapsed time. Since timeleft starts at zero, the very first
        // frame reports 1.
        if (timeleft <= 0.0)
        {
            fps = (float)frames;
            timeleft = 1.0f;
            frames = 0;
        }
    }
}

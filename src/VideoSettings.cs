using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// One video of the gallery: its clip, and whether it has played to the end since it was shown.
/// </summary>
public class VideoSettings : MonoBehaviour
{
    public VideoClip clip;

    public bool isEnded { get; private set; }

    private float startTime;

    void OnEnable()
    {
        isEnded = false;
        startTime = Time.unscaledTime;
    }

    void Update()
    {
        // Counted in real time, as the gallery runs while the game is paused.
        if (!isEnded && clip != null && Time.unscaledTime - startTime >= clip.length)
        {
            isEnded = true;
        }
    }
}

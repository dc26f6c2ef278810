using UnityEngine;

/// <summary>
/// The title shown after a video ends.
/// </summary>
public class VideoText : MonoBehaviour
{
    public void showTitle()
    {
        gameObject.SetActive(true);
    }

    public void hideTitle()
    {
        gameObject.SetActive(false);
    }
}

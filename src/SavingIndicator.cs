using UnityEngine;

/// <summary>
/// The save icon: hidden until a save starts, shown while the save file is written.
/// </summary>
public class SavingIndicator : MonoBehaviour
{
    private static SavingIndicator instance;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public static void SaveStart()
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(true);
        }
    }

    public static void SaveFinish()
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(false);
        }
    }
}

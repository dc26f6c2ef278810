using UnityEngine;
public class CreateTimer : MonoBehaviour
{
    public GameObject timer;

    void OnEnable()
    {
        // The timer object's active state follows this object's own.
        timer.SetActive(true);
    }

    void OnDisable()
    {
        timer.SetActive(false);
    }
}

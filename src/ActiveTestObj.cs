/*
 * Start copies the assigned object to a static field, and the static method then toggles its
 * AchievementTest component's enabled state.
 */
using UnityEngine;

public class ActiveTestObj : MonoBehaviour
{
    public GameObject thisGameObject;
    public static GameObject mThisGameObject;

    void Start()
    {
        mThisGameObject = thisGameObject;
    }

    public static void ActiveTestGameObject()
    {
        var a = mThisGameObject.GetComponent<AchievementTest>();
        a.enabled = !a.enabled;
    }
}

/*
 * Each frame it checks the named input action or the fallback key. On the first press it sets
 * every non-null listed object active or inactive according to alive, then disables itself.
 */
using UnityEngine;
using Rewired;

public class CancelShowObj : MonoBehaviour
{
    public GameObject otherObj;

    public KeyCode keyCode;
    public GameObject[] objs;

    public bool alive;

    public string keyName = "Cancel";

    void Update()
    {
        if (HardInputManager.instance.getKeyDown(keyName, false) || Input.GetKeyDown(keyCode))
        {
            foreach (var go in objs)
            {
                if (go != null)
                {
                    go.SetActive(alive);
                }
            }
            enabled = false;
        }
    }
}

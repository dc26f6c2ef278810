/*
 * Mirrors this object's active state onto every object in objs: enabling it activates them all,
 * and disabling it deactivates them all.
 */
using UnityEngine;

public class OnEnableOrDisableTogether : MonoBehaviour {

    public GameObject[] objs;

    void OnEnable() {
        foreach(var item in objs) {
            item.SetActive(true);
        }
    }

    void OnDisable() {
        foreach(var item in objs) {
            item.SetActive(false);
        }
    }
}

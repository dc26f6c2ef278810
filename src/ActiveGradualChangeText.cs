/*
 * Activates obj and stops this object's Image from receiving raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveGradualChangeText :MonoBehaviour
{
    public GameObject obj;

    public void ActiveObj()
    {
        obj.SetActive(true);
        GetComponent<Image>().raycastTarget=false;
    }

}

/*
 * Disapperar moves the object to a fixed far point at once. After 0.1 s it puts the object back
 * under SwordParent at local (0, -0.5, 0) with no rotation and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowModelDisappear : MonoBehaviour
{
    [SerializeField]
    private Transform SwordParent = null;
    private Vector3 infinityVector3 = new Vector3(10000, 10000, 10000);
    private Vector3 originVector3 = new Vector3(0, -0.5f, 0);


    public void Disapperar()
    {
        transform.position = infinityVector3;
        StartCoroutine(TestCoroutine());
    }

    /// <summary>
    /// If the object is deactivated before the delay ends, Unity stops this coroutine and the
    /// reparenting is skipped.
    /// </summary>
    IEnumerator TestCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        transform.parent = SwordParent;
        transform.localPosition = originVector3;
        transform.localRotation = Quaternion.identity;
        transform.gameObject.SetActive(false);

    }
}

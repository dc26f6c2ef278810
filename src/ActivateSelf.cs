/*
 * Switches its own object off soon after it turns on. Start does this after 0.1 s, and each later
 * enable waits `time` seconds when autoStop is set. OnDisable counts disables, so the first
 * OnEnable, which runs before Start, starts nothing.
 */
using System.Collections;

using UnityEngine;
/*
 * 此脚本只赦用于持有激活自己后的自动停止功能脚本，不可以开启别的gameobject
*/

public class ActivateSelf : MonoBehaviour
{
    private int count = 0;

    [SerializeField]
    private float time = 2.0f;

    [SerializeField]
    private bool autoStop = true;

    [SerializeField]
    private bool closeGameObject = true;

    private void Start()
    {
        count = 0;
        StartCoroutine(TestCoroutine());
    }

    private void OnDisable()
    {
        count++;
    }

    private void OnEnable()
    {
        if (count >= 1 && autoStop)
        {
            StartCoroutine(TestCoroutine2());
        }
    }

    private IEnumerator TestCoroutine2()
    {
        yield return new WaitForSeconds(time);
        if (closeGameObject)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // With closeGameObject off, only this AkGameObj is disabled. The object stays active,
            // so OnDisable does not run and count does not grow.
            GetComponent<AkGameObj>().enabled = false;
        }
    }

    private IEnumerator TestCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        if (closeGameObject)
        {
            gameObject.SetActive(false);
        }
        else
        {
            GetComponent<AkGameObj>().enabled = false;
        }
    }
}

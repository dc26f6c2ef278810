/*
 * Every TimeDelayToReactivate seconds, after a first wait of the same length, switches this object
 * off and on again.
 */
using UnityEngine;

public class DemoReactivator : MonoBehaviour
{
    public float TimeDelayToReactivate = 3f;


    void Start () 
    {
        InvokeRepeating("Reactivate", TimeDelayToReactivate, TimeDelayToReactivate);
    }

    void Reactivate()
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);

    }
}

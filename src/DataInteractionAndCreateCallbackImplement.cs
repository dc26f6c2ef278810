/*
 * Keeps the shared CollectionData.instance working from the scene. On enable it creates the
 * instance if there is none and registers its callbacks, then every frame it calls DataInteraction
 * on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataInteractionAndCreateCallbackImplement : MonoBehaviour{
    private void OnEnable()
    {
        Debug.Log("DataInteractionAndCreateCallbackImplement OnEnable");
        if (CollectionData.instance == null)
            CollectionData.instance = new CollectionData();
        // This runs on every enable, not only when the instance was created just above.
        CollectionData.instance.InitCallback();
    }
    private void Update()
    {
        if (CollectionData.instance == null)
        {
            Debug.Log("CollectionData.instance == null");
            return;
        }
        CollectionData.instance.DataInteraction();
    }

}

/*
 * Init is run from the component's context menu. It clears the buttons of every active
 * CreateButtons below this object, then deactivates and destroys every active descendant except
 * one specially named object.
 */
using UnityEngine;

public class InitHomePage : MonoBehaviour
{
    public Transform[] sons;
    public CreateButtons[] createButtons;

    [ContextMenu("Init")]
    public void Init(){
        createButtons = GetComponentsInChildren<CreateButtons>(true);
        foreach(CreateButtons createButton in createButtons){
            if(createButton.gameObject.activeInHierarchy){
                createButton.DestroyButtons();
                Debug.Log(createButton.name);
            }
        }
        // Without includeInactive this returns only active objects, and index 0 is this object's
        // own transform, which the loop below keeps.
        sons = GetComponentsInChildren<Transform>();
        foreach (Transform item in sons)
        {
            if(item != sons[0] && item.name != "首页ButtonsVertical"){
                item.gameObject.SetActive(false);
                Destroy(item.gameObject);
            }
        }
    }
}

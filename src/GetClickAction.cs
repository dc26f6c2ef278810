/*
 * Calls the inherited AddAllEvents once at Start, only when isAddAllEvents is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GetClickAction : ButtonsParentClass
{
    public bool isAddAllEvents;

    void Start()
    {
        if (isAddAllEvents == true)
        {
            AddAllEvents();
        }
    }
}

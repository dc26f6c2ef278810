/*
 * Holds the areas under this object and registers each of them once in the shared
 * AllDataStores.allBlockDataStores list that SaveGame.Save iterates.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveToAllDataStores : MonoBehaviour
{
    //Area List
    [Tooltip("区域列表")]
    public GetAndSaveDataStores[] area_List;

    private void Awake()
    {
        // Array.Clear nulls the inspector entries but keeps the length;
        // GetAll_AreaDataStoresInTrigger refills the array.
        System.Array.Clear(area_List, 0, area_List.Length);

        InitAllDataStores();
    }

    public void InitAllDataStores()
    {
        if (AllDataStores.instance == null)
        {
            AllDataStores.instance = new AllDataStores();
        }
    }
    public void GetAll_AreaDataStoresInTrigger()
    {
        area_List = this.GetComponentsInChildren<GetAndSaveDataStores>();
        for (int i = 0; i < area_List.Length; i++)
        {
            // Each area calls this from its first pass, so Contains stops repeat entries.
            if (!AllDataStores.instance.allBlockDataStores.Contains(area_List[i]))
            {
                AllDataStores.instance.allBlockDataStores.Add(area_List[i]);
            }
        }
    }
}

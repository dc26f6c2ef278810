/*
 * Holds the data-store lists for the running scene and resets them, along with other shared static
 * state, whenever a scene unloads. Each constructed object hooks the static unload handler, which
 * reaches the lists through the static instance field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
//manage all DataStores in this application
public class AllDataStores
{
    public static AllDataStores instance;
    public List<GetAndSaveDataStores> allBlockDataStores = new List<GetAndSaveDataStores>();
    public List<DataStore> allAloneDataStores = new List<DataStore>();

    public AllDataStores()
    {
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    public static void OnSceneUnloaded(Scene scene)
    {
        // Without an assigned instance the lists are left alone, but the static resets below still
        // run.
        if(instance != null)
        {
            instance.allBlockDataStores.Clear();
            instance.ClearAllAloneDataStores();
        }
        DataStore.judgePath = 0;
        CollectionData.timerObj = null;
        SaveGame.saveGames.Clear();
        HandleData.instance.canReadFileToData = true;
    }

    public void ClearAllAloneDataStores()
    {
        instance.allAloneDataStores.Clear();
    }
}

/*
 * A save point: when the player's collider enters it, it records the scene and its resurrection
 * pose in Data, asks every registered data store and area to save, and writes a new timestamped
 * scene file on a worker thread while SavingIndicator is shown. Awake registers each point in the
 * static saveGames list and creates the HandleData, Data and CollectionData singletons if missing.
 * Once writing is started, HandleData.CoverFile updates the save-file list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveGame : MonoBehaviour
{
    public Transform resurrectionPoint;
    [DataStoreSave]
    public bool AlreadySaved;

    public static List<SaveGame> saveGames = new List<SaveGame>();

    [Tooltip("人物的Layer")]
    public int playerLayer = 26;

    private void Awake()
    {
        saveGames.Add(this);
        InitHandleData();
        InitData();
        InitCollectionData();
    }

    public void InitHandleData()
    {
        if (HandleData.instance == null)
        {
            HandleData.instance = new HandleData();
        }
    }

    public void InitData()
    {
        if (Data.instance == null)
        {
            Data.instance = new Data();
        }
    }
    public void InitCollectionData()
    {
        if (CollectionData.instance == null)
        {
            CollectionData.instance = new CollectionData();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == playerLayer && !AlreadySaved)
        {
            //已有的复活点位置 不同于 现在的复活点位置
            if (Data.instance.resurrectionPosition != resurrectionPoint.position)
            {
                if (!BuildSettingsLoader.LoadedSettings.disableSave && !PlayerConst.GetPlayerDeadState())
                {
                    AlreadySaved = true;
                    // savePointNumber is recounted from scratch; this point is flagged just above,
                    // so with two earlier saved points the count is 3.
                    Data.instance.savePointNumber = 0;

                    foreach (var savegame in saveGames)
                    {
                        if (savegame.AlreadySaved)
                        {
                            Data.instance.savePointNumber++;
                        }
                    }
                    Save();
                    CollectionData.instance.SaveTime(false);
                }

            }
            else
            {
                ReadCheckPointFile.developerIsReadingFile = false;
            }

        }
    }

    public void Save()
    {
        Data.instance.currentScene = gameObject.scene.name;
        Data.instance.resurrectionPosition = resurrectionPoint.position;
        Data.instance.resurrectionRotation = resurrectionPoint.rotation;

        Debug.Log(AllDataStores.instance.allBlockDataStores.Count);
        // Stores are saved before the thread starts, so anything they put in Data.instance is in
        // place when SaveDataAsFile serializes it.
        for (int i = 0; i < AllDataStores.instance.allAloneDataStores.Count; i++)
        {
            AllDataStores.instance.allAloneDataStores[i].SaveComponentToDataStoreAndDataStoreToData();
        }

        for (int i = 0; i < AllDataStores.instance.allBlockDataStores.Count; i++)
        {
            AllDataStores.instance.allBlockDataStores[i].SaveAreaNotAloneDataStores();
        }

        //开始保存
        SavingIndicator.SaveStart();

        HandleData.instance.sceneName = Data.instance.currentScene;
        // Both fields must be set before the coroutine starts, because the worker thread reads
        // them in SaveDataAsFile.
        HandleData.instance.scenePath = Application.persistentDataPath + "/scene-" + HandleData.instance.DateStr() + ".sav";
        StartCoroutine(RunOffMainThread());

        HandleData.instance.CoverFile();
    }
    IEnumerator RunOffMainThread()
    {
        bool done = false;

        // The coroutine polls the captured done flag once per frame and ends the indicator after
        // the thread sets it.
        new System.Threading.Thread(() =>
        {
            //Save.
            HandleData.instance.SaveDataAsFile();

            done = true;
        }).Start();

        while (!done)
        {
            // yield null tells Unity to run this line next frame.
            yield return null;
        }

        //结束保存
        SavingIndicator.SaveFinish();
    }

}

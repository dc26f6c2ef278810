/*
 * Collects the DataStores of one area and saves them on request. Trigger objects on
 * trigger_DataStoreLayer that touch this collider are gathered into objs. On the first Update that
 * finds any, each one's DataStoreSaveToTrigger.dataStore is added to notAloneDataStores, and the
 * parent's SaveToAllDataStores registers every area in the shared block list. SaveGame.Save later
 * calls SaveAreaNotAloneDataStores, which saves them only when notAloneDataStoresCanSave is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetAndSaveDataStores : MonoBehaviour
{
    //谜题是否解开，触发 Door 之后解开谜题，变为勾选状态
    [Tooltip("谜题是否解开,触发 Door 之后解开谜题,变为勾选状态")]
    public bool notAloneDataStoresCanSave;

    //加载该区域下所有的 DataStore
    public List<DataStore> notAloneDataStores = new List<DataStore>();

    //保存管理
    public GameObject saveManager;
    SaveToAllDataStores saveToAllDataStores;

    //所有触发器对象
    public List<GameObject> objs = new List<GameObject>();

    bool canGetAllDataStores = true;

    [Tooltip("DataStore/Resources/Prefabs/Trigger_DataStore的Layer")]
    public int trigger_DataStoreLayer = 31;
    private void Awake()
    {
        // Awake runs before any area registers in its first Update, so clearing the shared list
        // here drops registrations left from an earlier scene without losing this scene's.
        if (AllDataStores.instance != null)
        {
            AllDataStores.instance.allBlockDataStores.Clear();
        }

        notAloneDataStores.Clear();
        objs.Clear();
    }
    void Start()
    {
        // Requires this object to be a direct child of the object holding SaveToAllDataStores;
        // otherwise saveToAllDataStores is null.
        saveManager = transform.parent.gameObject;
        saveToAllDataStores = saveManager.GetComponent<SaveToAllDataStores>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == trigger_DataStoreLayer)
        {
            if (!objs.Contains(other.gameObject))
            {
                objs.Add(other.gameObject);
            }
            // Each trigger is kept only to be collected, and is destroyed 5 seconds after its
            // first contact.
            Destroy(other.gameObject, 5);
        }
    }

    void Update()
    {
        // Runs once, on the first Update after the trigger contacts raised around scene start are
        // in objs: the director loads a scene at timeScale 0, so no physics step comes before it plays.
        if (canGetAllDataStores && objs.Count > 0)
        {
            canGetAllDataStores = false;
            GetAllDataStores();
        }
    }

    void GetAllDataStores()
    {
        for (int i = 0; i < objs.Count; i++)
        {
            //获取每个触发器所含的 dataStore 对象
            DataStore dataStore = objs[i].GetComponent<DataStoreSaveToTrigger>().dataStore;
            // Triggers that enter after this single pass are added to objs but never to
            // notAloneDataStores.
            notAloneDataStores.Add(dataStore);
        }
        saveToAllDataStores.GetAll_AreaDataStoresInTrigger();
    }

    public void SaveAreaNotAloneDataStores()
    {
        if (notAloneDataStoresCanSave)
        {
            for (int i = 0; i < notAloneDataStores.Count; i++)
            {
                notAloneDataStores[i].SaveComponentToDataStoreAndDataStoreToData();

            }

            Debug.Log("区域 " + this.gameObject.name + " 谜题块的 已被保存...");
        }
        else
        {
            Debug.Log("区域 " + this.gameObject.name + " 谜题块的 不能 保存...");
        }
    }
}

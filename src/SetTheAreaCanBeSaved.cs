/*
 * When an object on the player layer enters this trigger, it marks the parent's
 * GetAndSaveDataStores so that area can be saved. This code only ever sets the flag, so repeated
 * entries have no further effect.
 */
using DunGen.Runtime.Adapters;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 挂载到该游戏对象下的“拼图块”上，该拼图块解出，将新一块区域设置为可保存的状态
/// </summary>
public class SetTheAreaCanBeSaved : MonoBehaviour
{
    private GetAndSaveDataStores getAndSaveDataStores;

    [Tooltip("人物的Layer")] public int playerLayer = 26;

    void Start()
    {
        getAndSaveDataStores = transform.parent.GetComponent<GetAndSaveDataStores>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == playerLayer)
        {
            getAndSaveDataStores.notAloneDataStoresCanSave = true;
            Debug.Log(transform.parent.name + " 中的谜题块已解开...");
        }
    }
}

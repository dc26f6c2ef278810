/*
 * Spawns one instance of effectPrefab under parent at its local origin, and later deactivates and
 * destroys it.
 */
using UnityEngine;

public class PlayerEffect : MonoBehaviour
{
    public Transform parent;     // 需要装配的父组件传递过来
    public GameObject effectPrefab;

    private GameObject mEffectGo;

    /// <summary>
    /// Each call replaces mEffectGo, so deleteObject acts only on the latest instance.
    /// </summary>
    public void createObject()
    {
        Debug.Log("Call createObject");
        mEffectGo = GameObject.Instantiate(effectPrefab, Vector3.one, Quaternion.identity);
        Transform tran = mEffectGo.GetComponent<Transform>();
        tran.SetParent(parent);
        tran.localPosition = Vector3.zero;
    }

    public void deleteObject()
    {
        mEffectGo.SetActive(false);
        Destroy(mEffectGo);
    }
}

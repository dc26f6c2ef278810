// Stand-in for Fast Pool (object pool asset): pools by id that hand out cached inactive clones of a prefab, or new
// clones when none are cached, and take clones back by deactivating them.
using System.Collections.Generic;
using UnityEngine;

public class FastPool
{
    public int ID;
    public GameObject SourcePrefab;
    readonly Stack<GameObject> cache = new Stack<GameObject>();

    public FastPool(int id, GameObject prefab) { ID = id; SourcePrefab = prefab; }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject go = null;
        while (cache.Count > 0 && go == null) go = cache.Pop();
        if (go == null)
        {
            go = Object.Instantiate(SourcePrefab, position, rotation, parent);
            go.name = SourcePrefab.name;
        }
        else
        {
            go.transform.SetParent(parent, false);
            go.transform.SetPositionAndRotation(position, rotation);
            go.SetActive(true);
        }
        return go;
    }

    public void FastDestroy(GameObject sceneObject)
    {
        if (sceneObject == null || cache.Contains(sceneObject)) return;
        sceneObject.SetActive(false);
        cache.Push(sceneObject);
    }
}

public class FastPoolManager : MonoBehaviour
{
    static readonly Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

    public static FastPool GetPool(int id, GameObject prefab, bool createIfNotExists = true)
    {
        if (pools.TryGetValue(id, out var pool)) return pool;
        if (!createIfNotExists || prefab == null) return null;
        return pools[id] = new FastPool(id, prefab);
    }

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => Engine.ResetSystems += () => pools.Clear();
}

public class FPUniversalDespawner : MonoBehaviour
{
    public int TargetPoolID;
}

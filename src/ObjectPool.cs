using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps used objects inactive under its own transform, by the name of the prefab they came from.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool Instance;

    public GameObject[] objectPrefabs;

    Dictionary<string, List<GameObject>> pooledObjects = new Dictionary<string, List<GameObject>>();

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    /// <summary>
    /// A pooled object of that prefab, else (unless onlyPooled) a new copy named as the prefab;
    /// null for a name no prefab has.
    /// </summary>
    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        GameObject prefab = GetPrefab(objectType);
        if (prefab == null)
            return null;

        List<GameObject> pooled = GetPooled(objectType);
        if (pooled.Count > 0)
        {
            GameObject obj = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
            obj.transform.SetParent(null);
            obj.SetActive(true);
            return obj;
        }

        if (onlyPooled)
            return null;

        GameObject newObj = Instantiate(prefab);
        newObj.name = prefab.name;
        return newObj;
    }

    public bool PoolObject(GameObject obj)
    {
        if (GetPrefab(obj.name) == null)
            return false;

        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        List<GameObject> pooled = GetPooled(obj.name);
        if (!pooled.Contains(obj))
            pooled.Add(obj);
        return true;
    }

    GameObject GetPrefab(string objectType)
    {
        foreach (GameObject prefab in objectPrefabs)
        {
            if (prefab.name == objectType)
                return prefab;
        }
        return null;
    }

    List<GameObject> GetPooled(string objectType)
    {
        if (!pooledObjects.ContainsKey(objectType))
            pooledObjects.Add(objectType, new List<GameObject>());
        return pooledObjects[objectType];
    }
}

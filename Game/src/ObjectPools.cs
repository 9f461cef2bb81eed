using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab-keyed pools of reusable objects on one persistent object. Recycled instances wait
/// inactive under it; GameLoader.DoGameReset destroys it with them.
/// </summary>
public class ObjectPools : MonoBehaviour
{
    static ObjectPools instance;

    Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

    public static ObjectPools Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<ObjectPools>();
            if (!instance)
            {
                instance = new GameObject("ObjectPools").AddComponent<ObjectPools>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        return instance;
    }

    /// <summary>
    /// A recycled instance of prefab, active again like a new one, or a new instance; the caller
    /// positions it.
    /// </summary>
    public GameObject GetGeneric(GameObject prefab)
    {
        Stack<GameObject> pool;
        if (pools.TryGetValue(prefab, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject obj = pool.Pop();
                // Pooled objects can still be destroyed (e.g. a delayed Destroy); those are skipped.
                if (obj)
                {
                    obj.transform.SetParent(null);
                    obj.SetActive(true);
                    return obj;
                }
            }
        }
        return Instantiate(prefab);
    }

    // GemTableDragTarget logs a missing highlight and still recycles it, so null is let through.
    public void RecycleGeneric(GameObject prefab, GameObject obj)
    {
        if (!obj)
        {
            return;
        }
        Stack<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        pool.Push(obj);
    }
}

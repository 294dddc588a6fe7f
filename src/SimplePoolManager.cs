/*
 * Pools are keyed by the prefab object itself, so callers must pass the same prefab to AddPool and
 * to the take methods. Taking from a prefab that was never added makes the dictionary throw
 * KeyNotFoundException. Each clone keeps a reference to its own stack, which lets
 * PoolObject.Destroy push it back without going through the manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool of inactive clones per prefab, filled up front. Taking from an empty pool gives null.
/// </summary>
public class SimplePoolManager
{
    private Dictionary<PoolObject, Stack<PoolObject>> pools = new Dictionary<PoolObject, Stack<PoolObject>>();

    public void AddPool(PoolObject prefab, int count)
    {
        var pool = new Stack<PoolObject>();
        // Adding the same prefab again replaces its stack, while clones of the old stack still
        // push themselves back onto that old one.
        pools[prefab] = pool;
        for (int i = 0; i < count; i++)
        {
            var pooledObject = (PoolObject)Object.Instantiate(prefab);
            pooledObject.pool = pool;
            pooledObject.gameObject.SetActiveRecursively(false);
            pool.Push(pooledObject);
        }
    }

    public PoolObject InstantiateFromPool(PoolObject prefab)
    {
        var pooledObject = Take(prefab);
        if (pooledObject != null)
        {
            pooledObject.Init();
        }
        return pooledObject;
    }

    public PoolObject InstantiateFromPool(PoolObject prefab, Vector3 position, Quaternion rotation)
    {
        var pooledObject = Take(prefab);
        if (pooledObject == null)
        {
            return null;
        }
        // The transform is placed before Init, so Init runs with the new position and rotation
        // already set.
        pooledObject.transform.position = position;
        pooledObject.transform.rotation = rotation;
        pooledObject.Init();
        return pooledObject;
    }

    public void DestroyFromPool(PoolObject obj)
    {
        obj.Destroy();
    }

    /// <summary>
    /// Activates an object of the prefab's pool without running its Init.
    /// </summary>
    internal PoolObject Take(PoolObject prefab)
    {
        var pool = pools[prefab];
        if (pool.Count == 0)
        {
            return null;
        }
        var pooledObject = pool.Pop();
        pooledObject.gameWorld = GameWorldView.GameWorldStatic;
        pooledObject.gameObject.SetActiveRecursively(true);
        return pooledObject;
    }
}

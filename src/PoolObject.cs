using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that can live in a pool: Init runs each time it is taken from the pool, and Destroy
/// gives it back. An object that came from no pool is really destroyed.
/// </summary>
public class PoolObject : MonoBehaviour
{
    protected internal GameWorldView gameWorld;
    internal Stack<PoolObject> pool;

    public virtual void Init()
    {
    }

    public void Destroy()
    {
        if (pool == null)
        {
            Destroy(gameObject);
            return;
        }
        gameObject.SetActiveRecursively(false);
        pool.Push(this);
    }
}

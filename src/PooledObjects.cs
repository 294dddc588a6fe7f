using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the game world pools, each with the number of clones made up front.
/// </summary>
public class PooledObjects : MonoBehaviour
{
    public List<PoolObject> ObjectList;
    public List<int> Counts;

    public int GetCount(int index)
    {
        return Counts[index];
    }
}

using System.Collections;
using BattleGroupModel;
using UnityEngine;

/// <summary>
/// The pooled marker of a shot's damage area, shown for ShowTime seconds.
/// </summary>
public class DamageArea : PoolObject
{
    public float ShowTime = 0.5f;

    public void Init(float size, FireAtPositionResult result)
    {
        transform.localScale = new Vector3(size, size, 1);
        StartCoroutine(ReturnToPool());
    }

    private IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(ShowTime);
        Destroy();
    }
}

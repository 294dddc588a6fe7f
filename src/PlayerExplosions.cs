/*
 * Once Init is called, a coroutine scatters twenty copies of the Explosion prefab around this
 * object, inside a box the size of the craft's bounds, waiting 0.2 to 0.4 seconds between each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerExplosions : MonoBehaviour
{
    public GameObject Explosion;

	// Use this for initialization
	void Start ()
	{
	}

    public void Init(PlayerCraftView playerCraft)
    {
        StartCoroutine(SpawnExplosions(playerCraft));
    }

    IEnumerator SpawnExplosions(PlayerCraftView playerCraft)
    {
        // Integer halving: a bound of 41 gives 20, so x offsets fall between -20 and 20.
        int halfWidth = playerCraft.Model.Bounds.X / 2;
        int halfHeight = playerCraft.Model.Bounds.Y / 2;
        for (int i = 0; i < 20; i++)
        {
            Instantiate(Explosion, transform.position + GetRandomPos(halfWidth, halfHeight), Quaternion.identity);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.4f));
        }
    }

    Vector3 GetRandomPos(float maxSizeX, float maxSizeY)
    {
        return new Vector3(UnityEngine.Random.Range(-maxSizeX, maxSizeX), UnityEngine.Random.Range(-maxSizeY, maxSizeY), 0);
    }
}

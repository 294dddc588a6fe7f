/*
 * Targets 100 fps, waits 1.5 seconds, then loads InGame with Level1 selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Splash : MonoBehaviour
{
    void Start()
    {
		Application.targetFrameRate = 100;

		StartCoroutine(LoadLevel());
	}

	IEnumerator LoadLevel()
	{
		yield return new WaitForSeconds(1.5f);

		PlayerPrefHelper.LevelName = "Level1";
		Application.LoadLevel("InGame");
	}
}

/*
 * Plays the object's default clip, waits that clip's length, then plays the animation named
 * SecondAnimationName, so the two run back to back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileWarning : MonoBehaviour
{
    public string SecondAnimationName;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(PlaySecondAnimation());
	}

    IEnumerator PlaySecondAnimation()
    {
        yield return new WaitForSeconds(this.animation.clip.length);
        this.animation.Play(SecondAnimationName);
    }
}

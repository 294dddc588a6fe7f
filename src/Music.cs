/*
 * Toggles this object's AudioSource when the M key goes down in UpdateKeys: a playing source
 * stops, a stopped one starts.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
	// Update is called once per frame
	void Update () 
    {
	}

    private void UpdateKeys()
    {
        if (Input.GetKeyDown(KeyCode.M))
        {
            if (audio.isPlaying)
            {
                audio.Stop();
            }
            else
            {
                audio.Play();
            }
        }
    }
}

/*
 * Plays menu sounds, starting with the intro clip. PlayClip indexes Clips by the enum value minus
 * one, so Clips must be ordered from enum value 1.
 */
using UnityEngine;
using System.Collections.Generic;


public class MainMenuAudioHelper : MonoBehaviour
{
    public List<AudioClip> Clips;

    // Use this for initialization
    void Start()
    {
        PlayClip(MainMenuClip.Intro);
    }

    public void PlayClip(MainMenuClip clip)
    {        
        PlayAudio(Clips[(int)clip - 1]);
        
        
    }

    private static AudioSource PlayAudio(AudioClip clip)
    {
        if (clip == null)
            return null;

        GameObject audioObject = new GameObject("One shot audio!");

        AudioSource audioSource = audioObject.AddComponent<AudioSource>();

        audioSource.clip = clip;

        audioSource.Play();

        // Each clip gets its own temporary object, destroyed once the clip's length has passed.
        Destroy(audioObject, clip.length);

        return audioSource;
    }
}

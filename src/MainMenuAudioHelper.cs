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

        GameObject audio = new GameObject("One shot audio!");

        AudioSource audioSource = audio.AddComponent<AudioSource>();

        audioSource.clip = clip;

        audioSource.Play();

        Destroy(audio, clip.length);

        return audioSource;
    }
}

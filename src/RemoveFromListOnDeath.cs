/*
 * When this object is disabled, removes the AudioSource given to SetList from the shared list, so
 * that list drops sources whose objects have been turned off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoveFromListOnDeath : MonoBehaviour
{
    AudioSource source;
    List<AudioSource> list;

    public void SetList(AudioSource source, List<AudioSource> list)
    {
        this.source = source;
        this.list = list;
    }

    void OnDisable()
    {
        if (source != null && list.Contains(source))
        {
            list.Remove(source);
        }
    }
}

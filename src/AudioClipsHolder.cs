/*
 * Holds the sound clips of one scene set (the Map/Level/Common sound prefabs); clips are found by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipsHolder : MonoBehaviour
{
    public List<AudioClip> soundList = new List<AudioClip>();

    public AudioClip TryGetAudioClip(string name)
    {
        for (int i = 0; i < soundList.Count; i++)
        {
            if (soundList[i] != null && soundList[i].name == name)
            {
                return soundList[i];
            }
        }
        return null;
    }
}

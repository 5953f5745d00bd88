/*
 * Loads AudioClips from under the "Audio/" folder through the RResource base and returns null when
 * the loaded object is not an AudioClip.
 */
using System;
using UnityEngine;

namespace ClientCore
{
    public class RAudio : RResource<RAudio>
    {
        private const string kAudioPath = "Audio/";

        private RAudio()
        {
        }

        public AudioClip Load(string path, string name)
        {
            UnityEngine.Object obj = base.Load(RResource<RAudio>.Fullname(kAudioPath + path, name), typeof(AudioClip));
            AudioClip audio = obj as AudioClip;
            if (audio != null)
            {
                return audio;
            }
            return null;
        }
    }
}

// Stand-in for the sound library's SoundManager and SoundConnection (music per level key, named sound
// effects). The game reaches it as ClientCore.SoundManager. Nothing is heard: it keeps what plays - the
// music connection, music volume, the effects played (name, loop, delay), paused and off flags.
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    public class SoundConnection
    {
        public string level;
        public List<AudioClip> soundsToPlay;

        public SoundConnection(string lvl, params AudioClip[] audioList)
        {
            level = lvl;
            soundsToPlay = new List<AudioClip>(audioList);
        }
    }

    public class SoundManager : MonoBehaviour
    {
        public struct SFXPlay
        {
            public string name;
            public bool loop;
            public float delay;
        }

        private static SoundManager _instance;

        public static SoundManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("SoundManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<SoundManager>();
                }
                return _instance;
            }
        }

        public bool offTheBGM;
        public bool offTheSFX;
        public List<SoundConnection> soundConnections = new List<SoundConnection>();

        // What plays: the current music connection (null when stopped), its volume, the effects played.
        public SoundConnection currentConnection;
        public float musicVolume = 1f;
        public bool isPaused;
        public readonly List<SFXPlay> playedSFX = new List<SFXPlay>();
        public readonly List<string> loopingSFX = new List<string>();

        private readonly Dictionary<string, AudioClip> sfx = new Dictionary<string, AudioClip>();

        public static void SaveSFX(params AudioClip[] clips)
        {
            foreach (AudioClip clip in clips)
            {
                if (clip != null) Instance.sfx[clip.name] = clip;
            }
        }

        public static void RemoveFromSFXGroup(string clipName)
        {
            Instance.sfx.Remove(clipName);
        }

        // As the library's: the effects' playing objects go (loops stop); the effects saved with SaveSFX stay.
        public static void DeleteSFX()
        {
            Instance.loopingSFX.Clear();
        }

        public static void PlaySFX(string clipName, bool looping, float delay)
        {
            SoundManager sm = Instance;
            if (sm.offTheSFX)
            {
                return;
            }
            if (clipName == null || !sm.sfx.ContainsKey(clipName))
            {
                Debug.LogWarning("SoundManager: no saved sound effect named " + clipName);
                return;
            }
            sm.playedSFX.Add(new SFXPlay { name = clipName, loop = looping, delay = delay });
            if (looping) sm.loopingSFX.Add(clipName);
        }

        public static void StopSFX()
        {
            Instance.loopingSFX.Clear();
        }

        public static void AddSoundConnection(SoundConnection connection)
        {
            SoundManager sm = Instance;
            sm.soundConnections.RemoveAll(c => c.level == connection.level);
            sm.soundConnections.Add(connection);
        }

        // Plays the music of the connection stored under levelName (the flag is not used by this stand-in).
        public static void PlayConnection(string levelName, bool immediately)
        {
            SoundManager sm = Instance;
            SoundConnection connection = sm.soundConnections.Find(c => c.level == levelName);
            if (connection == null)
            {
                Debug.LogWarning("SoundManager: no sound connection for " + levelName);
                return;
            }
            sm.currentConnection = sm.offTheBGM ? null : connection;
        }

        public static void StopMusic()
        {
            Instance.currentConnection = null;
        }

        public static void SetVolumeMusic(float volume)
        {
            Instance.musicVolume = Mathf.Clamp01(volume);
        }

        public static void Pause()
        {
            Instance.isPaused = true;
        }

        public static void UnPause()
        {
            Instance.isPaused = false;
        }
    }
}

// Stand-in for UnityEngine audio: AudioSource keeps its settings and play state and records each clip it starts in
// AudioSource.Played; nothing is heard. AudioListener keeps the global volume and pause.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        // Names of the clips started by Play/PlayOneShot/PlayClipAtPoint, in order (cleared by the test or host as needed).
        public static readonly List<string> Played = new List<string>();

        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool m_Playing, m_Paused;
        [System.NonSerialized] private int m_LastFrame = -2;
        private float m_Time, m_OneShotUntil;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying { get { return isActiveAndEnabled && ((m_Playing && !m_Paused) || m_OneShotUntil > Time.time); } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        // A source must be active and enabled to play (Unity warns otherwise).
        private bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay()) return;
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            if (m_Clip != null) Played.Add(m_Clip.name);
        }

        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_OneShotUntil = 0f; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            Played.Add(clip.name);
            m_OneShotUntil = Mathf.Max(m_OneShotUntil, Time.time + clip.length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) Played.Add(clip.name); }

        // On (re)enabling (first update after a gap) a source plays on awake; then the play time
        // advances and a non-looping clip stops at its end.
        internal override void OnEngineUpdate()
        {
            bool woke = Time.frameCount > m_LastFrame + 1;
            m_LastFrame = Time.frameCount;
            if (woke)
            {
                if (m_PlayOnAwake && !m_Playing) Play();
                return;
            }
            if (!m_Playing || m_Paused || (AudioListener.pause && !ignoreListenerPause)) return;
            m_Time += Time.deltaTime * Mathf.Abs(m_Pitch);
            float len = m_Clip != null ? m_Clip.length : 0f;
            if (m_Time < len) return;
            if (m_Loop && len > 0f) m_Time %= len;
            else Stop();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

// Stand-in for UnityEngine.ParticleSystem: no particles are simulated; the system keeps its play state and time, plays on
// (re)activation when playOnAwake, and a non-looping system stops after its duration plus the particles' lifetime.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_StartDelay;
        [SerializeField] private float m_StartLifetime = 5f;
        private bool m_Playing, m_Paused;
        private float m_Time;
        [NonSerialized] private int m_LastFrame = -2;

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Looping; } set { m_Looping = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }

        private ParticleSystem[] Targets(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (!ps.m_Paused) ps.m_Time = 0f;
                ps.m_Playing = true;
                ps.m_Paused = false;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// stopBehavior is ignored, so both kinds stop at once and reset the time, whereas in Unity
        /// StopEmitting lets live particles run out their lifetime first.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) { ps.m_Playing = ps.m_Paused = false; ps.m_Time = 0f; }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) if (ps.m_Playing) ps.m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        public bool IsAlive() { return IsAlive(true); }
        /// <summary>
        /// Alive only while playing, since no particles exist; in Unity a system stays alive while
        /// stopped if particles remain.
        /// </summary>
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) if (ps.m_Playing) return true; return false; }

        // Plays when (re)activated with playOnAwake; a non-looping system stops after its delay, duration and particle lifetime.
        internal override void OnEngineUpdate()
        {
            bool woke = Time.frameCount > m_LastFrame + 1;
            m_LastFrame = Time.frameCount;
            if (woke && m_PlayOnAwake) { m_Playing = true; m_Paused = false; m_Time = 0f; return; }
            if (!m_Playing || m_Paused) return;
            m_Time += Time.deltaTime;
            if (!m_Looping && m_Time >= m_StartDelay + m_Duration + m_StartLifetime) { m_Playing = false; m_Time = 0f; }
        }
    }
}

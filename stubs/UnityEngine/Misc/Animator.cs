// Stand-in for UnityEngine's Animator (plays a controller asset: plain JSON with parameters and states), AnimatorStateInfo,
// StateMachineBehaviour, the legacy Animation component and the related enums. No pose is computed; states, their timing,
// the clips' animation events and the behaviour callbacks run with the frames.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal string m_Tag;
        internal float m_Length, m_NormalizedTime, m_Speed;
        internal bool m_Loop;

        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
        public bool IsTag(string tag) { return m_Tag != null && tag == m_Tag; }
        public int fullPathHash { get { return m_Name == null ? 0 : Animator.StringToHash("Base Layer." + m_Name); } }
        public int shortNameHash { get { return m_Name == null ? 0 : Animator.StringToHash(m_Name); } }
        public int tagHash { get { return Animator.StringToHash(m_Tag ?? ""); } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // One state of the controller file.
        private class State
        {
            public string name, tag = "", next;
            public float length = 1f;
            public bool loop;
            public readonly Dictionary<string, float> when = new Dictionary<string, float>();
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();   // clip events: time, function
        }

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;

        // Runtime state: not copied by Instantiate (a copy reads the controller again and starts over).
        [NonSerialized] private RuntimeAnimatorController m_Parsed;
        [NonSerialized] private List<State> m_States = new List<State>();
        [NonSerialized] private Dictionary<string, float> m_Defaults = new Dictionary<string, float>();
        [NonSerialized] private Dictionary<string, float> m_Params = new Dictionary<string, float>();
        [NonSerialized] private readonly HashSet<string> m_Triggers = new HashSet<string>();
        [NonSerialized] private State m_Current;
        [NonSerialized] private float m_TimeInState;
        [NonSerialized] private bool m_Running;
        [NonSerialized] private int m_LastSeenFrame = -2;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isInitialized { get { return m_Controller != null; } }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        // Unity's name hash (CRC-32 of the UTF-8 name).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        // Reads the controller file: parameters with their defaults, states with tag, length, "when" conditions, "next",
        // behaviour type names (one instance each per Animator) and the clip's animation events ({"time", "function"}).
        private void Parse()
        {
            m_Parsed = m_Controller;
            m_States = new List<State>();
            m_Defaults = new Dictionary<string, float>();
            string json = m_Controller != null ? m_Controller.text : null;
            if (string.IsNullOrEmpty(json)) return;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement root = doc.RootElement, e;
                if (root.TryGetProperty("parameters", out e))
                    foreach (JsonProperty p in e.EnumerateObject()) m_Defaults[p.Name] = ToFloat(p.Value);
                if (!root.TryGetProperty("states", out e)) return;
                State first = null, def = null;
                foreach (JsonElement s in e.EnumerateArray())
                {
                    var st = new State { name = s.GetProperty("name").GetString() };
                    JsonElement v;
                    if (s.TryGetProperty("tag", out v)) st.tag = v.GetString() ?? "";
                    if (s.TryGetProperty("length", out v)) st.length = v.GetSingle();
                    if (s.TryGetProperty("loop", out v)) st.loop = v.GetBoolean();
                    if (s.TryGetProperty("next", out v)) st.next = v.GetString();
                    if (s.TryGetProperty("when", out v)) foreach (JsonProperty c in v.EnumerateObject()) st.when[c.Name] = ToFloat(c.Value);
                    if (s.TryGetProperty("behaviours", out v))
                        foreach (JsonElement b in v.EnumerateArray())
                        {
                            Type t = AssetFiles.FindType(b.GetString(), typeof(StateMachineBehaviour));
                            if (t == null) { Debug.LogError("StateMachineBehaviour type not found: " + b.GetString()); continue; }
                            st.behaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(t));
                        }
                    if (s.TryGetProperty("events", out v))
                        foreach (JsonElement ev in v.EnumerateArray())
                            st.events.Add(new KeyValuePair<float, string>(ev.GetProperty("time").GetSingle(), ev.GetProperty("function").GetString()));
                    if (first == null) first = st;
                    if (s.TryGetProperty("default", out v) && v.GetBoolean()) def = st;
                    m_States.Add(st);
                }
                if (def != null) { m_States.Remove(def); m_States.Insert(0, def); }
            }
        }

        private static float ToFloat(JsonElement v)
        {
            return v.ValueKind == JsonValueKind.True ? 1f : v.ValueKind == JsonValueKind.False ? 0f : v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0f;
        }

        // Starts over (as on enable in Unity): parameters back to their defaults, the default state entered.
        private void Restart()
        {
            if (m_Parsed != m_Controller || m_States == null) Parse();
            m_Params = new Dictionary<string, float>(m_Defaults);
            m_Triggers.Clear();
            m_Current = null;
            m_Running = true;
            m_LastSeenFrame = Time.frameCount;
            if (m_States.Count > 0) Enter(m_States[0]);
        }

        // Notices a (re)start: the animator runs now, and did not run before or missed a frame while disabled/inactive.
        private void Touch()
        {
            if (!isActiveAndEnabled || m_Controller == null) { m_Running = false; return; }
            bool gap = !m_Running || Time.frameCount > m_LastSeenFrame + 1;
            m_LastSeenFrame = Time.frameCount;
            if (m_Parsed != m_Controller || (gap && (!keepAnimatorControllerStateOnDisable || m_Current == null))) Restart();
            m_Running = true;
        }

        private AnimatorStateInfo Info(State s)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                m_Name = s.name, m_Tag = s.tag, m_Length = s.length, m_Speed = 1f, m_Loop = s.loop,
                m_NormalizedTime = s.length > 0f ? m_TimeInState / s.length : 0f
            };
        }

        private void Enter(State s)
        {
            State old = m_Current;
            if (old != null)
            {
                AnimatorStateInfo oi = Info(old);
                foreach (StateMachineBehaviour b in old.behaviours.ToArray()) b.OnStateExit(this, oi, 0);
            }
            m_Current = s;
            m_TimeInState = 0f;
            AnimatorStateInfo ni = Info(s);
            foreach (StateMachineBehaviour b in s.behaviours.ToArray()) b.OnStateEnter(this, ni, 0);
        }

        private bool Holds(State s)
        {
            if (s.when.Count == 0) return false;
            foreach (var c in s.when)
            {
                float v;
                if (m_Triggers.Contains(c.Key)) continue;
                if (!m_Params.TryGetValue(c.Key, out v) || v != c.Value) return false;
            }
            return true;
        }

        internal override void OnEngineUpdate() { Update(Time.deltaTime); }

        // Advances the current state by dt and sends the animation events passed to the animator's object (as Unity's
        // SendMessage); enters a state whose conditions now hold, or the "next" state once the current one has played its length.
        public void Update(float deltaTime)
        {
            Touch();
            if (!m_Running || m_Current == null) return;
            State current = m_Current;
            float before = m_TimeInState;
            m_TimeInState += deltaTime * m_Speed;
            foreach (var ev in current.events)
                if ((ev.Key > before || before == 0f) && ev.Key <= m_TimeInState) gameObject.SendMessage(ev.Value);
            if (m_Current != current || !m_Running) return;
            State target = m_States.Find(s => s != m_Current && Holds(s));
            if (target != null)
            {
                foreach (string k in target.when.Keys) m_Triggers.Remove(k);
                Enter(target);
                return;
            }
            if (m_Current.next != null && m_TimeInState >= m_Current.length)
            {
                State n = m_States.Find(s => s.name == m_Current.next);
                if (n != null) { Enter(n); return; }
            }
            AnimatorStateInfo info = Info(m_Current);
            foreach (StateMachineBehaviour b in m_Current.behaviours.ToArray()) b.OnStateUpdate(this, info, 0);
        }

        public void Rebind() { m_Running = false; Touch(); }

        /// <summary>
        /// A name the controller never declared is simply stored here and read back later. Unity
        /// logs that the parameter does not exist and ignores the set, and a get of such a name
        /// warns and returns 0.
        /// </summary>
        private void SetParam(string name, float value) { Touch(); m_Params[name] = value; }
        private float GetParam(string name) { Touch(); float v; return m_Params.TryGetValue(name, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { SetParam(name, value); }
        public int GetInteger(string name) { return (int)GetParam(name); }
        public void SetBool(string name, bool value) { SetParam(name, value ? 1f : 0f); }
        public bool GetBool(string name) { return GetParam(name) != 0f; }
        public void SetFloat(string name, float value) { SetParam(name, value); }
        public float GetFloat(string name) { return GetParam(name); }
        public void SetTrigger(string name) { Touch(); m_Triggers.Add(name); }
        public void ResetTrigger(string name) { Touch(); m_Triggers.Remove(name); }

        /// <summary>
        /// The layer index is ignored, and every call reads the single layer this stub keeps. Unity
        /// looks up the requested layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Touch(); return Info(m_Current); }
        /// <summary>
        /// This is always false here, because states switch at once. Unity returns true while a
        /// transition is blending.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        // Goes to the named state at once (a cross-fade has no blend here).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Touch();
            if (!m_Running) return;
            string n = stateName != null && stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            State s = m_States.Find(x => x.name == n);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            // The state is entered at once, with exit and enter callbacks, even when it is already
            // current. In Unity the change is applied at the animator's next update, and with the
            // default normalizedTime a state that is already playing simply continues.
            Enter(s);
            if (!float.IsNegativeInfinity(normalizedTime)) m_TimeInState = normalizedTime * s.length;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            // The transition duration is ignored. Unity blends over that duration and reports
            // IsInTransition as true meanwhile.
            Play(stateName, layer, normalizedTimeOffset);
        }


        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            T[] all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            if (m_Parsed != m_Controller) Parse();
            var list = new List<T>();
            foreach (State s in m_States) foreach (StateMachineBehaviour b in s.behaviours) if (b is T) list.Add((T)b);
            return list.ToArray();
        }

        /// <summary>
        /// These IK setters do nothing in this stub. In Unity they move the humanoid's limbs toward
        /// the goals during the IK pass.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        /// <summary>
        /// This does nothing here. Unity moves the character's root so the chosen body part reaches
        /// the target between the two normalized times.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name, float length) { this.name = name; this.length = length; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    // Legacy Animation: named states that run their time while enabled; nothing is sampled.
    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name creates a new state of length 1 here. Unity's indexer returns
                // null for a clip that was never added.
                if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState(name, 1f);
                return s;
            }
        }

        public bool isPlaying { get { foreach (AnimationState s in m_States.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s; return m_States.TryGetValue(name, out s) && s.enabled; }
        /// <summary>
        /// This always succeeds, creating the state if needed. Unity returns false and plays
        /// nothing when no clip has that name.
        /// </summary>
        public bool Play(string animation) { Stop(); AnimationState s = this[animation]; s.time = 0f; s.enabled = true; return true; }
        public void Stop() { foreach (AnimationState s in m_States.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s; if (m_States.TryGetValue(name, out s)) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in m_States.Values) s.time = 0f; }
        public void Rewind(string name) { this[name].time = 0f; }
        /// <summary>
        /// This does nothing here. Unity applies the pose of the current states to the object at
        /// once.
        /// </summary>
        public void Sample() { }
        public System.Collections.IEnumerator GetEnumerator() { return m_States.Values.GetEnumerator(); }

        internal override void OnEngineUpdate()
        {
            foreach (AnimationState s in m_States.Values)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.time >= s.length && s.wrapMode != WrapMode.Loop && wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.ClampForever) { s.enabled = false; s.time = 0f; }
            }
        }
    }
}

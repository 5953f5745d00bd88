// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// the object tree, active flags, components, destroyed-object == null semantics, messages and coroutines (run by Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's id, name and a destroyed flag that makes == and the bool conversion
    /// treat it as null, stores a GameObject's components in a list whose first entry is its
    /// Transform, and hands instantiation, destruction, searches, messages, coroutines and invokes
    /// to Engine.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int s_NextId;
        readonly int m_Id = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name;
        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return this is Component c ? (c.m_GO != null ? c.m_GO.name : "") : (m_Name ?? ""); }
            set { if (this is Component c) { if (c.m_GO != null) c.m_GO.name = value; } else m_Name = value; }
        }
        public int GetInstanceID() => m_Id;
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored and every object goes to Engine.DestroyNow, whereas
        /// Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        public static void DestroyObject(Object obj) => Engine.Destroy(obj, 0f);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false, true) is var l && l.Count > 0 ? l[0] : null;
        public static Object FindObjectOfType(Type type, bool includeInactive) => Engine.FindObjects(type, includeInactive, true) is var l && l.Count > 0 ? l[0] : null;
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Engine.FindObjects(type, includeInactive, false).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false, false).ConvertAll(o => (T)o).ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindObjects(typeof(T), includeInactive, false).ConvertAll(o => (T)o).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;          // template from an asset file or a blank placeholder: not in a scene, gets no messages
        internal int m_Scene;             // scene handle, meaningful on roots
        string m_Tag = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which rejects a layer outside 0 to 31 with an
        /// error.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { Engine.AddWorldRoot(this); }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Engine.AddWorldRoot(this);
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name ?? "";
            m_IsAsset = asset;
            Engine.Attach(this, new Transform());
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public Scene scene => new Scene(m_IsAsset ? 0 : transform.root.gameObject.m_Scene);
        /// <summary>
        /// Any string is accepted and null or empty becomes Untagged, while Unity throws when the
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, whereas Unity logs an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => m_Tag == t;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent) if (!t.m_GO.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = Engine.IsLive(this);
            m_ActiveSelf = value;
            Engine.ActivationChanged(this, was);
        }

        public Component AddComponent(Type type) => Engine.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

        public Component GetComponent(Type type) { foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) { foreach (var c in m_Components) if (!c.m_Destroyed && Engine.TypeNameIs(c.GetType(), type)) return c; return null; }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public Component[] GetComponents(Type type) => Engine.Collect(this, type, false, true, 0).ToArray();
        public T[] GetComponents<T>() => Engine.Collect(this, typeof(T), false, true, 0).ConvertAll(c => (T)(object)c).ToArray();

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) { var l = Engine.Collect(this, type, includeInactive, false, 1); return l.Count > 0 ? l[0] : null; }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type) => Engine.Collect(this, type, false, false, 1).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Engine.Collect(this, type, includeInactive, false, 1).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Engine.Collect(this, typeof(T), includeInactive, false, 1).ConvertAll(c => (T)(object)c).ToArray();

        public Component GetComponentInParent(Type type) => GetComponentInParent(type, false);
        public Component GetComponentInParent(Type type, bool includeInactive) { var l = Engine.Collect(this, type, includeInactive, false, 2); return l.Count > 0 ? l[0] : null; }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options, 0);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options, 0);
        public void BroadcastMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, object parameter) => Engine.SendMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options, 1);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Engine.SendMessage(this, methodName, parameter, true, options, 1);

        public static GameObject Find(string name) => Engine.FindGameObject(name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) { var l = Engine.FindTagged(tag, true); return l.Count > 0 ? l[0] : null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.FindTagged(tag, false).ToArray();
    }


    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GO;
        public GameObject gameObject => m_GO;
        public Transform transform => m_GO?.transform;
        public string tag { get => m_GO.tag; set => m_GO.tag = value; }
        public bool CompareTag(string t) => m_GO.CompareTag(t);
        internal virtual void OnEngineUpdate() { }

        public Component GetComponent(Type type) => m_GO.GetComponent(type);
        public T GetComponent<T>() => m_GO.GetComponent<T>();
        public Component GetComponent(string type) => m_GO.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GO.TryGetComponent(out component);
        public Component[] GetComponents(Type type) => m_GO.GetComponents(type);
        public T[] GetComponents<T>() => m_GO.GetComponents<T>();
        public Component GetComponentInChildren(Type t) => m_GO.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => m_GO.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => m_GO.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GO.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t) => m_GO.GetComponentsInChildren(t);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => m_GO.GetComponentsInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GO.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GO.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type t) => m_GO.GetComponentInParent(t);
        public T GetComponentInParent<T>() => m_GO.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => m_GO.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GO.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GO.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GO.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GO.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => m_GO.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => m_GO.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GO.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GO.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken, m_EnableSent, m_Started;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GO != null && Engine.IsLive(m_GO) && m_EnableSent;
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, null, false);
        public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCoroutine(this, methodName, value, true);
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => routine != null && c.m_Root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.m_Method == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }
}

// Stand-in for the Unity player loop: world roots and scenes, activation messages (Awake/OnEnable/OnDisable/OnDestroy),
// Start/FixedUpdate/Update/LateUpdate, coroutines, Invoke timers, the Destroy queue, Instantiate's deep copy, SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();       // world roots of every scene, in order
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();  // world behaviours, in creation order
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> DestroyQueue = new List<(Object, float)>();
        internal static int CreatingScene;  // scene that new roots go to while a scene is being set up (0: the active one)
        static float s_FixedAcc;

        internal class InvokeEntry { public MonoBehaviour mb; public string method; public float at, rate; public int frame; }

        internal static void Clear()
        {
            foreach (var r in Roots.ToArray()) MarkDestroyed(r);
            Roots.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); DestroyQueue.Clear();
            CreatingScene = 0; s_FixedAcc = 0;
        }

        // ---------- tree ----------
        internal static void Attach(GameObject go, Component c)
        {
            c.m_GO = go;
            if (c is Transform t && go.m_Components.Count > 0 && go.m_Components[0] is Transform old)
            {
                t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
                t.m_Parent = old.m_Parent;
                if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
                else { int i = Roots.IndexOf(old); if (i >= 0) Roots[i] = t; }
                t.m_Children.AddRange(old.m_Children);
                foreach (var ch in t.m_Children) ch.m_Parent = t;
                old.m_Destroyed = true;
                go.m_Components[0] = t;
            }
            else go.m_Components.Add(c);
            if (c is Behaviour b && !go.m_IsAsset) Behaviours.Add(b);
        }

        internal static void AddWorldRoot(GameObject go)
        {
            go.m_Scene = CreatingScene != 0 ? CreatingScene : SceneManager.ActiveHandle;
            Roots.Add(go.transform);
        }

        internal static List<Transform> RootList(Transform t) => t.m_GO.m_IsAsset ? new List<Transform> { t } : Roots;

        internal static bool IsLive(GameObject go) => !go.m_IsAsset && go.activeInHierarchy;

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.m_Parent == p) return;
            if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot make a transform a child of itself"); return; }
            var go = t.m_GO;
            bool was = IsLive(go);
            Vector3 wp = t.position, ws = t.lossyScale; Quaternion wr = t.rotation;
            int scene = t.root.m_GO.m_Scene;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else Roots.Remove(t);
            t.m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(t);
                if (go.m_IsAsset != p.m_GO.m_IsAsset) SetAsset(t, p.m_GO.m_IsAsset);
            }
            else if (!go.m_IsAsset) { go.m_Scene = scene; Roots.Add(t); }
            if (worldPositionStays)
            {
                t.rotation = wr; t.position = wp;
                var ps = p != null ? p.lossyScale : Vector3.one;
                t.m_LocalScale = new Vector3(ps.x != 0 ? ws.x / ps.x : 0, ps.y != 0 ? ws.y / ps.y : 0, ps.z != 0 ? ws.z / ps.z : 0);
            }
            t.hasChanged = true;
            ActivationChanged(go, was);
        }

        static void SetAsset(Transform t, bool asset)
        {
            t.m_GO.m_IsAsset = asset;
            foreach (var c in t.m_GO.m_Components)
                if (c is Behaviour b) { if (asset) Behaviours.Remove(b); else if (!Behaviours.Contains(b)) Behaviours.Add(b); }
            foreach (var ch in t.m_Children) SetAsset(ch, asset);
        }

        static void Walk(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GO);
            foreach (var c in t.m_Children) Walk(c, into);
        }
        internal static List<GameObject> Subtree(GameObject go) { var l = new List<GameObject>(); Walk(go.transform, l); return l; }

        // ---------- activation ----------
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = IsLive(go);
            if (was == now) return;
            var list = new List<Behaviour>();
            foreach (var g in Subtree(go)) foreach (var c in g.m_Components) if (c is Behaviour b) list.Add(b);
            if (now) { foreach (var b in list) Wake(b); }
            else foreach (var b in list) Sleep(b, true);
        }

        // Awake (once) and OnEnable when the behaviour's object is live.
        internal static void Wake(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GO == null || !IsLive(b.m_GO)) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Send(b, "Awake"); }
            if (b.m_Enabled && !b.m_EnableSent && !b.m_Destroyed && IsLive(b.m_GO)) { b.m_EnableSent = true; Send(b, "OnEnable"); }
        }
        static void Sleep(Behaviour b, bool stopCoroutines)
        {
            if (stopCoroutines && b is MonoBehaviour mb) StopCoroutines(mb, c => true);
            if (b.m_EnableSent) { b.m_EnableSent = false; Send(b, "OnDisable"); }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GO == null || !IsLive(b.m_GO) || b.m_Destroyed) return;
            if (b.m_Enabled) Wake(b); else Sleep(b, false);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: not a component type " + type); return null; }
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform) && go.transform is RectTransform) return go.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (r != null && go.GetComponent(r) == null && !r.IsAbstract) AddComponent(go, r);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Serializer.FillDefaults(c);
            if (c is Behaviour b) Wake(b);
            return c;
        }

        internal static bool TypeNameIs(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true; return false; }

        // mode 0: this object only, 1: this and children (depth first), 2: this and parents
        internal static List<Component> Collect(GameObject go, Type type, bool includeInactive, bool self, int mode)
        {
            var res = new List<Component>();
            if (mode == 1) CollectDown(go.transform, type, includeInactive, res);
            else if (mode == 2) { for (var t = go.transform; t != null; t = t.m_Parent) Add(t.m_GO, type, includeInactive, res); }
            else foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
            return res;
        }
        static void CollectDown(Transform t, Type type, bool inc, List<Component> res)
        {
            Add(t.m_GO, type, inc, res);
            foreach (var c in t.m_Children) CollectDown(c, type, inc, res);
        }
        static void Add(GameObject g, Type type, bool inc, List<Component> res)
        {
            if (!inc && !g.activeInHierarchy) return;
            foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
        }

        // ---------- finding ----------
        static IEnumerable<GameObject> World()
        {
            foreach (var r in Roots.ToArray()) foreach (var g in Subtree(r.m_GO)) yield return g;
        }
        internal static List<Object> FindObjects(Type type, bool includeInactive, bool first)
        {
            var res = new List<Object>();
            foreach (var g in World())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) res.Add(g);
                foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) res.Add(c);
                if (first && res.Count > 0) break;
            }
            return res;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/');
                int i = parts.IndexOf('/');
                string first = i < 0 ? parts : parts.Substring(0, i), rest = i < 0 ? "" : parts.Substring(i + 1);
                foreach (var r in Roots.ToArray())
                {
                    if (r.m_GO.name != first) continue;
                    var t = rest.Length > 0 ? r.Find(rest) : r;
                    if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
                }
                if (name.StartsWith("/")) return null;
                foreach (var g in World())
                {
                    if (g.name != first || !g.activeInHierarchy) continue;
                    var t = rest.Length > 0 ? g.transform.Find(rest) : g.transform;
                    if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
                }
                return null;
            }
            foreach (var g in World()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
        internal static List<GameObject> FindTagged(string tag, bool first)
        {
            var res = new List<GameObject>();
            foreach (var g in World()) if (g.CompareTag(tag) && g.activeInHierarchy) { res.Add(g); if (first) break; }
            return res;
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        // A method by name on the type or its bases (any access); argc -1: none or one parameter.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_Methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int n = mi.GetParameters().Length;
                    if (argc >= 0 ? n == argc : n <= 1) { m = mi; if (n == 0 || argc >= 0) break; }
                }
            return s_Methods[(type, name, argc)] = m;
        }
        internal static object Send(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }
        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(m.IsStatic ? null : target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, int mode)
        {
            var gos = mode == 1 ? Subtree(go) : new List<GameObject>();
            if (mode == 0) gos.Add(go);
            if (mode == 2) for (var t = go.transform; t != null; t = t.m_Parent) gos.Add(t.m_GO);
            bool found = false;
            foreach (var g in gos)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                    var m = FindMethod(c.GetType(), name, -1);
                    if (m == null) continue;
                    found = true;
                    int n = m.GetParameters().Length;
                    Call(c, m, n == 0 ? null : new[] { hasValue ? value : null });
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.m_GO == null || !IsLive(mb.m_GO) || mb.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = mb, m_Root = routine, m_Method = method };
            c.m_Stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static Coroutine StartCoroutine(MonoBehaviour mb, string method, object value, bool hasValue)
        {
            var m = FindMethod(mb.GetType(), method, -1);
            if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
            object r;
            try { r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); return null; }
            return r is IEnumerator e2 ? StartCoroutine(mb, e2, method) : null;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (var c in Coroutines.ToArray()) if (c.m_Owner == (object)mb && !c.m_Done && which(c)) Finish(c);
        }
        static void Finish(Coroutine c) { c.m_Done = true; Coroutines.Remove(c); }

        // Runs the coroutine until its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            c.m_Wait = null; c.m_EndOfFrame = false;
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.m_Owner); Finish(c); return; }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                c.m_Frame = Time.frameCount + 1;
                switch (y)
                {
                    case IEnumerator nested: c.m_Stack.Push(nested); continue;
                    case WaitForSeconds w: c.m_Until = Time.time + w.m_Seconds; c.m_Wait = w; return;
                    case WaitForEndOfFrame _: c.m_EndOfFrame = true; c.m_Frame = Time.frameCount; return;
                    default: c.m_Wait = y; return;
                }
            }
        }
        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.m_Frame) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= c.m_Until;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToArray())
            {
                if (c.m_Done || c.m_EndOfFrame != endOfFrame) continue;
                if (c.m_Owner.m_Destroyed || !IsLive(c.m_Owner.m_GO)) { Finish(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // ---------- Invoke ----------
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            Invokes.Add(new InvokeEntry { mb = mb, method = method, at = Time.time + time, rate = rate, frame = Time.frameCount });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => Invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => Invokes.Exists(i => i.mb == (object)mb && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in Invokes.ToArray())
            {
                if (!Invokes.Contains(i)) continue;
                if (i.mb.m_Destroyed) { Invokes.Remove(i); continue; }
                if (i.frame >= Time.frameCount || Time.time < i.at) continue;
                if (i.rate > 0) i.at += i.rate; else Invokes.Remove(i);
                Send(i.mb, i.method);
            }
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            DestroyQueue.Add((obj, Time.time + t));
        }
        static void RunDestroyQueue()
        {
            for (int i = 0; i < DestroyQueue.Count; i++)
            {
                var (o, at) = DestroyQueue[i];
                if (at > Time.time && o != null) continue;
                DestroyQueue.RemoveAt(i--);
                DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go);
                if (!go.m_IsAsset)
                {
                    var bs = new List<Behaviour>();
                    foreach (var g in all) foreach (var c in g.m_Components) if (c is Behaviour b) bs.Add(b);
                    foreach (var b in bs) Sleep(b, true);
                    foreach (var b in bs) if (b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
                }
                var t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else Roots.Remove(t);
                MarkDestroyed(t);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is Behaviour b)
                {
                    if (comp.m_GO != null && !comp.m_GO.m_IsAsset) { Sleep(b, true); if (b.m_Awoken) Send(b, "OnDestroy"); }
                    Behaviours.Remove(b);
                    if (b is MonoBehaviour mb) CancelInvoke(mb, null);
                }
                comp.m_GO?.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }
        static void MarkDestroyed(Transform t)
        {
            foreach (var ch in t.m_Children.ToArray()) MarkDestroyed(ch);
            var go = t.m_GO;
            foreach (var c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is Behaviour b) { Behaviours.Remove(b); if (b is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); } }
            }
            go.m_Destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GO;
            if (go == null || go.m_IsAsset) return;
            if (go.transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.m_Scene = SceneManager.DontDestroyHandle;
        }

        // ---------- frame ----------
        internal static void Frame()
        {
            SceneManager.RunPending();
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (var b in Behaviours.ToArray())
                    if (!b.m_Started && b.m_EnableSent && !b.m_Destroyed && b is MonoBehaviour mb && IsLive(b.m_GO))
                    {
                        b.m_Started = true; any = true;
                        var m = FindMethod(b.GetType(), "Start", 0);
                        if (m != null && Call(b, m, null) is IEnumerator e && !b.m_Destroyed && IsLive(b.m_GO)) StartCoroutine(mb, e, null);
                    }
                if (!any) break;
            }
            for (s_FixedAcc += Time.deltaTime; s_FixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; s_FixedAcc -= Time.fixedDeltaTime) Tick("FixedUpdate");
            Tick("Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (var r in Roots.ToArray()) EngineUpdate(r);
            Tick("LateUpdate");
            RunCoroutines(true);
            RunDestroyQueue();
        }
        static void Tick(string msg)
        {
            foreach (var b in Behaviours.ToArray())
                if (b.m_Started && b.m_Enabled && b.m_EnableSent && !b.m_Destroyed && IsLive(b.m_GO)) Send(b, msg);
        }
        static void EngineUpdate(Transform t)
        {
            var go = t.m_GO;
            if (go.m_Destroyed || !go.m_ActiveSelf) return;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Behaviour b && !b.m_Enabled) continue;
                try { c.OnEngineUpdate(); } catch (Exception e) { Debug.LogException(e, c); }
            }
            foreach (var ch in t.m_Children.ToArray()) EngineUpdate(ch);
        }
        internal static void Broadcast(string msg, object arg)
        {
            foreach (var b in Behaviours.ToArray())
            {
                if (b.m_Destroyed || !(b is MonoBehaviour) || !IsLive(b.m_GO)) continue;
                var m = FindMethod(b.GetType(), msg, arg == null ? 0 : 1);
                if (m != null) Call(b, m, arg == null ? null : new[] { arg });
            }
        }

        // ---------- Instantiate ----------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GO;
            if (original is Material mat) return new Material(mat) { name = mat.name + "(Clone)" };
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                Serializer.CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo.transform, map);
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) Serializer.CopyFields(sc, (Component)kv.Value, map);
                else if (kv.Key is RectTransform srt) Serializer.CopyFields(srt, (Component)kv.Value, map);
            var rgo = root.m_GO;
            rgo.name = srcGo.name + "(Clone)";
            // place the copy: by the given position, else where the original is (in world space or local to the new parent)
            var st = srcGo.transform;
            if (parent != null)
            {
                root.m_Parent = parent; parent.m_Children.Add(root);
                if (pos.HasValue) { root.position = pos.Value; root.rotation = rot.Value; }
                else if (worldStays)
                {
                    var s = st.lossyScale; var ps = parent.lossyScale;
                    root.position = st.position; root.rotation = st.rotation;
                    root.m_LocalScale = new Vector3(ps.x != 0 ? s.x / ps.x : 0, ps.y != 0 ? s.y / ps.y : 0, ps.z != 0 ? s.z / ps.z : 0);
                }
            }
            else
            {
                rgo.m_Scene = CreatingScene != 0 ? CreatingScene : SceneManager.ActiveHandle;
                if (pos.HasValue) { root.m_LocalPosition = pos.Value; root.m_LocalRotation = rot.Value; }
                else if (st.m_Parent != null) { root.m_LocalPosition = st.position; root.m_LocalRotation = st.rotation; root.m_LocalScale = st.lossyScale; }
            }
            bool asset = parent != null && parent.m_GO.m_IsAsset;
            if (parent == null) Roots.Add(root);
            if (!asset) SetAsset(root, false);
            var all = new List<Behaviour>();
            foreach (var g in Subtree(rgo)) foreach (var c in g.m_Components) if (c is Behaviour b) all.Add(b);
            if (!asset) foreach (var b in all) Wake(b);
            return map.TryGetValue(original, out var res) ? (Object)res : rgo;
        }
        static Transform CloneTree(Transform src, Dictionary<object, object> map)
        {
            var sg = src.m_GO;
            var go = new GameObject(sg.name, true) { layer = sg.layer, tag = sg.tag };
            go.m_ActiveSelf = sg.m_ActiveSelf;
            go.hideFlags = sg.hideFlags;
            map[sg] = go;
            if (src is RectTransform) Attach(go, new RectTransform());
            var t = go.transform;
            t.m_LocalPosition = src.m_LocalPosition; t.m_LocalRotation = src.m_LocalRotation; t.m_LocalScale = src.m_LocalScale;
            map[src] = t;
            foreach (var c in sg.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                Attach(go, nc);
                map[c] = nc;
            }
            foreach (var ch in src.m_Children)
            {
                var nt = CloneTree(ch, map);
                nt.m_Parent = t; t.m_Children.Add(nt);
            }
            return t;
        }
    }
}

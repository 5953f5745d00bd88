// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with persistent (prefab) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // A persistent call as a prefab declares it: method of target, with an optional fixed argument.
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }

        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        // Runtime listeners are not part of the serialized state (Instantiate does not copy them).
        [NonSerialized] internal List<Delegate> m_Calls = new List<Delegate>();

        internal void AddPersistentCall(Object target, string method, object arg)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method, argument = arg });
        }

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

        public void RemoveAllListeners() { Calls.Clear(); }

        List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>
        /// Only the first matching delegate is removed, so a listener added twice still runs once
        /// more. Unity's RemoveListener removes every runtime call with the same target and method.
        /// </summary>
        protected void RemoveCall(Delegate d) { int i = Calls.IndexOf(d); if (i >= 0) Calls.RemoveAt(i); }

        // Persistent calls first, then runtime listeners in the order they were added (a snapshot: changes made while
        // invoking take effect on the next Invoke).
        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall pc in m_PersistentCalls.ToArray())
            {
                if (pc.target == null || string.IsNullOrEmpty(pc.method)) continue;
                InvokePersistent(pc, args);
            }
            foreach (Delegate d in Calls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static void InvokePersistent(PersistentCall pc, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            MethodInfo best = null;
            foreach (MethodInfo m in pc.target.GetType().GetMethods(flags))
            {
                if (m.Name != pc.method || m.IsGenericMethodDefinition) continue;
                int n = m.GetParameters().Length;
                if (pc.argument != null ? n == 1 : (n == 0 || n == args.Length)) { best = m; if (pc.argument != null || n == args.Length) break; }
            }
            if (best == null)
            {
                Debug.LogError("Persistent listener " + pc.target.GetType().Name + "." + pc.method + " not found");
                return;
            }
            ParameterInfo[] ps = best.GetParameters();
            object[] callArgs;
            if (ps.Length == 0) callArgs = new object[0];
            else if (pc.argument != null) callArgs = new[] { ConvertArg(pc.argument, ps[0].ParameterType) };
            else callArgs = args;
            try { best.Invoke(pc.target, callArgs); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static object ConvertArg(object arg, Type t)
        {
            if (t.IsInstanceOfType(arg)) return arg;
            if (t.IsEnum) return arg is string s ? Enum.Parse(t, s) : Enum.ToObject(t, Convert.ToInt32(arg));
            return Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }
}

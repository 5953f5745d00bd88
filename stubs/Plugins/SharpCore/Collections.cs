// Stand-in for SharpCore.Collections and SharpCore.Log (SharpCore utility library): an object pool of IPoolable
// items, and named loggers that write to UnityEngine.Debug.
using System;
using System.Collections.Generic;

namespace SharpCore.Collections
{
    public interface IPoolable
    {
        int PoolIndex { get; set; }
    }

    // Acquire takes a free item (or makes one with the factory); Free gives it back. While an item is in the pool its
    // PoolIndex is its place there; while it is out, -1 (freeing it twice does nothing).
    public class ObjectPool<T> where T : class, IPoolable
    {
        private readonly List<T> _free = new List<T>();
        private readonly Func<ObjectPool<T>, T> _factory;
        private readonly Action<T> _onAcquire;
        private readonly Action<T> _onFree;

        public ObjectPool(int capacity, Func<ObjectPool<T>, T> factory, Action<T> onAcquire, Action<T> onFree, bool createAtOnce)
        {
            _factory = factory;
            _onAcquire = onAcquire;
            _onFree = onFree;
            if (createAtOnce)
                for (int i = 0; i < capacity; i++) Put(_factory(this));
        }

        public T Acquire()
        {
            T item;
            if (_free.Count > 0)
            {
                item = _free[_free.Count - 1];
                _free.RemoveAt(_free.Count - 1);
            }
            else item = _factory(this);
            item.PoolIndex = -1;
            if (_onAcquire != null) _onAcquire(item);
            return item;
        }

        public void Free(T item)
        {
            if (item == null || (item.PoolIndex >= 0 && item.PoolIndex < _free.Count && _free[item.PoolIndex] == item)) return;
            if (_onFree != null) _onFree(item);
            Put(item);
        }

        private void Put(T item)
        {
            item.PoolIndex = _free.Count;
            _free.Add(item);
        }
    }
}

namespace SharpCore.Log
{
    public interface ILog
    {
        bool IsWarnEnabled { get; }
        void Warn(object message);
    }

    public static class LogManager
    {
        public static ILog GetLogger(string name) { return new UnityLog(name); }

        private sealed class UnityLog : ILog
        {
            private readonly string _name;
            public UnityLog(string name) { _name = name; }
            public bool IsWarnEnabled { get { return true; } }
            public void Warn(object message) { UnityEngine.Debug.LogWarning("[" + _name + "] " + message); }
        }
    }
}

// Namespaces src/ imports without using any of their types.
namespace SharpCore.SR { }

namespace SharpCore.Common { }

namespace SharpCore.Diagnostics { }

// Stand-in for Loxodon.Framework.Asynchronous (Loxodon Framework): results with progress (IProgressResult /
// IProgressPromise / ProgressResult), their callbacks, a yieldable WaitForDone, and the download Progress.
// A result is set once; callbacks added after it is done run at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Loxodon.Framework.Asynchronous
{
    public interface IProgressCallbackable<TProgress, TResult>
    {
        void OnCallback(Action<IProgressResult<TProgress, TResult>> callback);
        void OnProgressCallback(Action<TProgress> callback);
    }

    public interface IProgressResult<TProgress, TResult>
    {
        bool IsDone { get; }
        Exception Exception { get; }
        TResult Result { get; }
        TProgress Progress { get; }
        // Yield it in a coroutine: it holds the coroutine until the result is done.
        object WaitForDone();
        IProgressCallbackable<TProgress, TResult> Callbackable();
    }

    public interface IProgressPromise<TProgress, TResult>
    {
        bool IsDone { get; }
        void UpdateProgress(TProgress progress);
        void SetResult(TResult result);
        void SetException(Exception exception);
    }

    public class ProgressResult<TProgress, TResult> : IProgressResult<TProgress, TResult>, IProgressPromise<TProgress, TResult>,
        IProgressCallbackable<TProgress, TResult>
    {
        private readonly List<Action<IProgressResult<TProgress, TResult>>> _callbacks = new List<Action<IProgressResult<TProgress, TResult>>>();
        private readonly List<Action<TProgress>> _progressCallbacks = new List<Action<TProgress>>();

        public bool IsDone { get; private set; }
        public Exception Exception { get; private set; }
        public TResult Result { get; private set; }
        public TProgress Progress { get; private set; }

        public object WaitForDone() { return new WaitForDoneInstruction(this); }

        public IProgressCallbackable<TProgress, TResult> Callbackable() { return this; }

        public void OnCallback(Action<IProgressResult<TProgress, TResult>> callback)
        {
            if (callback == null) return;
            if (IsDone) callback(this); else _callbacks.Add(callback);
        }

        public void OnProgressCallback(Action<TProgress> callback)
        {
            if (callback == null) return;
            if (IsDone) callback(Progress); else _progressCallbacks.Add(callback);
        }

        public void UpdateProgress(TProgress progress)
        {
            if (IsDone) return;
            Progress = progress;
            foreach (var c in _progressCallbacks.ToArray()) c(progress);
        }

        public void SetResult(TResult result)
        {
            if (IsDone) return;
            Result = result;
            Done();
        }

        public void SetException(Exception exception)
        {
            if (IsDone) return;
            Exception = exception;
            Done();
        }

        private void Done()
        {
            IsDone = true;
            var callbacks = _callbacks.ToArray();
            _callbacks.Clear();
            _progressCallbacks.Clear();
            // Loxodon logs an exception from a callback and goes on to the next one. Here the
            // callbacks run in order with no catch, so one that throws skips the rest and reaches
            // whoever called SetResult or SetException.
            foreach (var c in callbacks) c(this);
        }

        private sealed class WaitForDoneInstruction : CustomYieldInstruction
        {
            private readonly ProgressResult<TProgress, TResult> _result;
            public WaitForDoneInstruction(ProgressResult<TProgress, TResult> result) { _result = result; }
            public override bool keepWaiting { get { return !_result.IsDone; } }
        }
    }

    // Byte counts of a download; speed is measured over the engine's unscaled time since the progress was made.
    public class Progress
    {
        private readonly float _start = Time.unscaledTime;
        private long _startSize = -1;
        private long _completedSize;

        public long TotalSize { get; set; }

        public long CompletedSize
        {
            get { return _completedSize; }
            set { if (_startSize < 0) _startSize = value; _completedSize = value; }
        }

        public float GetTotalSize(UNIT unit) { return In(TotalSize, unit); }

        public float GetCompletedSize(UNIT unit) { return In(CompletedSize, unit); }

        // Per second.
        public float GetSpeed(UNIT unit)
        {
            float elapsed = Time.unscaledTime - _start;
            if (elapsed <= 0f || _startSize < 0) return 0f;
            return In(_completedSize - _startSize, unit) / elapsed;
        }

        private static float In(long bytes, UNIT unit)
        {
            return (float)(bytes / Math.Pow(1024, (int)unit));
        }
    }
}

// stand-in for the Xamarin.Forms platform: the one UI loop (main thread, timers, awaiting until idle)
using System;
using System.Collections.Generic;
using System.Threading;

namespace FormsStandIn
{
    /// <summary>The UI thread's loop: posted actions, timers and async continuations run here while a command is settled.</summary>
    public sealed class UiLoop : SynchronizationContext
    {
        public static readonly UiLoop Instance = new UiLoop();
        public static TimeSpan Grace = TimeSpan.FromMilliseconds(120), Quiet = TimeSpan.FromSeconds(3), Max = TimeSpan.FromSeconds(60);

        readonly object _gate = new object();
        readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();
        readonly List<(DateTime due, TimeSpan every, Func<bool> tick)> _timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        readonly AutoResetEvent _signal = new AutoResetEvent(false);
        int _pending;
        Thread _thread;

        /// <summary>Exceptions thrown by actions on the loop (e.g. async void handlers), taken by the driver.</summary>
        public readonly List<Exception> Errors = new List<Exception>();
        public bool OnLoop => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (_gate) _queue.Enqueue((d, state));
            _signal.Set();
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnLoop) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void OperationStarted() => Interlocked.Increment(ref _pending);
        public override void OperationCompleted()
        {
            if (Interlocked.Decrement(ref _pending) < 0) Interlocked.Exchange(ref _pending, 0);
        }

        /// <summary>Drops queued work, timers and the count of running async void handlers (a new app starts).</summary>
        public void Reset()
        {
            lock (_gate) { _queue.Clear(); _timers.Clear(); }
            lock (Errors) Errors.Clear();
            _pending = 0;
        }

        public void StartTimer(TimeSpan interval, Func<bool> tick)
        {
            lock (_gate) _timers.Add((DateTime.UtcNow + interval, interval, tick));
            _signal.Set();
        }

        /// <summary>Runs the action on this thread as the UI thread, then the loop until idle: nothing queued and
        /// no async void handler running (or <paramref name="blocked"/> true, e.g. a dialog waits), bounded by Max.</summary>
        public void Run(Action action, Func<bool> blocked = null)
        {
            var prev = Current;
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            try
            {
                if (action != null) Invoke(action);
                DateTime start = DateTime.UtcNow, quiet = start;
                while (DateTime.UtcNow - start < Max)
                {
                    (SendOrPostCallback d, object s) next = default;
                    lock (_gate) if (_queue.Count > 0) next = _queue.Dequeue();
                    if (next.d != null) { Invoke(() => next.d(next.s)); quiet = DateTime.UtcNow; continue; }
                    if (RunTimers()) continue;
                    var still = DateTime.UtcNow - quiet;
                    if (still > Quiet || still > Grace && (Volatile.Read(ref _pending) <= 0 || blocked != null && blocked())) return;
                    _signal.WaitOne(10);
                }
            }
            finally { SetSynchronizationContext(prev); }
        }

        bool RunTimers()
        {
            var now = DateTime.UtcNow;
            (DateTime due, TimeSpan every, Func<bool> tick) t = default;
            lock (_gate)
            {
                int i = _timers.FindIndex(x => x.due <= now);
                if (i < 0) return false;
                t = _timers[i];
                _timers.RemoveAt(i);
            }
            bool again = false;
            Invoke(() => again = t.tick());
            if (again) lock (_gate) _timers.Add((now + t.every, t.every, t.tick));
            return true;
        }

        void Invoke(Action a)
        {
            try { a(); }
            catch (Exception e) { lock (Errors) Errors.Add(e); }
        }
    }
}

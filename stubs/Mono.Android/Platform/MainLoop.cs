// Stands in for Android's main thread (Looper and Handler) and the Choreographer-driven ticker
// of Xamarin.Forms' Android platform: one queue of work run on the thread that pumps it, with a
// SynchronizationContext so async continuations come back to it.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The device's main loop: posted work, timers and animation frames, run on the pumping thread.
    /// </summary>
    internal sealed class MainLoop
    {
        static readonly TimeSpan Frame = TimeSpan.FromMilliseconds(16);

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<LoopTimer> timers = new List<LoopTimer>();
        readonly AutoResetEvent wake = new AutoResetEvent(false);
        readonly Stopwatch clock = Stopwatch.StartNew();
        int mainThreadId;
        TimeSpan lastFrame;

        MainLoop()
        {
            mainThreadId = Environment.CurrentManagedThreadId;
            Context = new LoopContext(this);
            Ticker = new LoopTicker();
        }

        /// <summary>
        /// The loop of the running device.
        /// </summary>
        public static MainLoop Current { get; private set; }

        public LoopTicker Ticker { get; }

        public SynchronizationContext Context { get; }

        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != mainThreadId;

        /// <summary>
        /// Makes a new loop, owned by the calling thread, and makes it the current one.
        /// </summary>
        public static MainLoop Create()
        {
            HttpWatch.Start();
            Current = new MainLoop();
            return Current;
        }

        public void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
            }
            wake.Set();
        }

        /// <summary>
        /// Runs callback on the loop every interval while it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (gate)
            {
                timers.Add(new LoopTimer { Interval = interval, Due = clock.Elapsed + interval, Callback = callback });
            }
            wake.Set();
        }

        /// <summary>
        /// Pumps the loop on the calling thread for the given time.
        /// </summary>
        public void Pump(TimeSpan duration)
        {
            Run(duration, TimeSpan.MaxValue);
        }

        /// <summary>
        /// Pumps until nothing is queued, no animation runs and no HTTP request is out for the
        /// idle time, or until the cap; pending timers do not count.
        /// </summary>
        public void Settle(TimeSpan idle, TimeSpan cap)
        {
            Run(cap, idle);
        }

        void Run(TimeSpan limit, TimeSpan idle)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            mainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                TimeSpan end = clock.Elapsed + limit;
                TimeSpan lastBusy = clock.Elapsed;
                while (clock.Elapsed < end)
                {
                    if (RunQueued())
                    {
                        lastBusy = clock.Elapsed;
                        continue;
                    }
                    RunDueTimers();
                    if (Ticker.Running)
                    {
                        if (clock.Elapsed - lastFrame >= Frame)
                        {
                            lastFrame = clock.Elapsed;
                            Ticker.Signal();
                        }
                        lastBusy = clock.Elapsed;
                    }
                    if (HttpWatch.InFlight > 0)
                    {
                        lastBusy = clock.Elapsed;
                    }
                    if (clock.Elapsed - lastBusy >= idle)
                    {
                        return;
                    }
                    double left = (end - clock.Elapsed).TotalMilliseconds;
                    wake.WaitOne((int)Math.Max(0, Math.Min(Ticker.Running ? 4 : 15, left)));
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        bool RunQueued()
        {
            Action action;
            lock (gate)
            {
                if (queue.Count == 0)
                {
                    return false;
                }
                action = queue.Dequeue();
            }
            action();
            return true;
        }

        void RunDueTimers()
        {
            List<LoopTimer> due;
            lock (gate)
            {
                due = timers.FindAll(t => t.Due <= clock.Elapsed);
                timers.RemoveAll(t => t.Due <= clock.Elapsed);
            }
            foreach (LoopTimer timer in due)
            {
                if (timer.Callback())
                {
                    StartTimer(timer.Interval, timer.Callback);
                }
            }
        }

        sealed class LoopTimer
        {
            public TimeSpan Interval;
            public TimeSpan Due;
            public Func<bool> Callback;
        }
    }

    /// <summary>
    /// Sends async continuations and Send calls to the main loop.
    /// </summary>
    internal sealed class LoopContext : SynchronizationContext
    {
        readonly MainLoop loop;

        public LoopContext(MainLoop loop)
        {
            this.loop = loop;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            loop.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (!loop.IsInvokeRequired)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                loop.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// The animation ticker: while enabled, the loop signals it once a frame.
    /// </summary>
    internal sealed class LoopTicker : Ticker
    {
        public bool Running { get; private set; }

        public void Signal()
        {
            SendSignals(-1);
        }

        protected override void EnableTimer()
        {
            Running = true;
        }

        protected override void DisableTimer()
        {
            Running = false;
        }
    }

    /// <summary>
    /// Counts the HTTP requests in flight in this process, from HttpClient's diagnostic events,
    /// so the device waits for replies before it calls the screen settled.
    /// </summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        const string RequestEvent = "System.Net.Http.Request";
        const string ResponseEvent = "System.Net.Http.Response";

        static int inFlight;
        static IDisposable subscription;

        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Start()
        {
            lock (typeof(HttpWatch))
            {
                if (subscription == null)
                {
                    subscription = DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
                }
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this, name => name == RequestEvent || name == ResponseEvent);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == RequestEvent)
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == ResponseEvent)
            {
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}

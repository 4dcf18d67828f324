// Stand-in for the Windows Phone SDK (System.Windows.Threading): the phone's one UI dispatcher,
// headless. Work queued with BeginInvoke and the timers that fall due run when the host or a
// test pumps it. Not the phone's code.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
        internal DispatcherOperation(Action action)
        {
            Action = action;
        }

        internal Action Action { get; private set; }
    }

    public sealed class Dispatcher
    {
        private readonly object gate = new object();
        private readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private int outstanding;

        internal static readonly Dispatcher UI = new Dispatcher();

        internal Dispatcher()
        {
            SynchronizationContext = new DispatcherSynchronizationContext(this);
        }

        /// <summary>Stand-in: the context that posts onto this dispatcher (as WebClient's completions did on the phone).</summary>
        public SynchronizationContext SynchronizationContext { get; private set; }

        public DispatcherOperation BeginInvoke(Action a)
        {
            // A null action is not rejected here. It fails only when the dispatcher is pumped,
            // whereas the phone's Dispatcher.BeginInvoke throws an ArgumentNullException for null.
            var operation = new DispatcherOperation(a);
            lock (gate)
            {
                queue.Enqueue(operation);
            }
            signal.Set();
            return operation;
        }

        internal void AddTimer(DispatcherTimer timer)
        {
            lock (gate)
            {
                if (!timers.Contains(timer))
                {
                    timers.Add(timer);
                }
            }
            signal.Set();
        }

        internal void RemoveTimer(DispatcherTimer timer)
        {
            lock (gate)
            {
                timers.Remove(timer);
            }
        }

        internal void OperationStarted()
        {
            Interlocked.Increment(ref outstanding);
        }

        internal void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            signal.Set();
        }

        /// <summary>Runs what is queued and the timers that are due.</summary>
        private void RunPending()
        {
            var previous = System.Threading.SynchronizationContext.Current;
            // This context is current only while this method runs and is put back afterwards. On
            // the phone, the UI thread keeps its DispatcherSynchronizationContext for the whole
            // life of the app.
            System.Threading.SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            try
            {
                while (true)
                {
                    DispatcherOperation operation = null;
                    DispatcherTimer dueTimer = null;
                    lock (gate)
                    {
                        if (queue.Count > 0)
                        {
                            operation = queue.Dequeue();
                        }
                        else
                        {
                            var now = DateTime.UtcNow;
                            foreach (var timer in timers)
                            {
                                if (timer.Due <= now && (dueTimer == null || timer.Due < dueTimer.Due))
                                {
                                    dueTimer = timer;
                                }
                            }
                        }
                    }
                    // Operations and timer ticks run on whatever thread calls RunUntilIdle, and
                    // this stub has no thread check. The phone runs them only on its UI thread.
                    if (operation != null)
                    {
                        operation.Action();
                    }
                    else if (dueTimer != null)
                    {
                        dueTimer.Fire();
                    }
                    else
                    {
                        return;
                    }
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Stand-in: pumps until nothing is queued and no asynchronous operation is running,
        /// or until the timeout passes. Timers not yet due do not keep it waiting.
        /// </summary>
        public bool RunUntilIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                bool idle;
                lock (gate)
                {
                    idle = queue.Count == 0 && Volatile.Read(ref outstanding) == 0;
                }
                if (idle)
                {
                    return true;
                }
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }
                signal.WaitOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        }

        /// <summary>Stand-in: forgets queued work and timers.</summary>
        public void Reset()
        {
            lock (gate)
            {
                queue.Clear();
                timers.Clear();
                outstanding = 0;
            }
        }
    }

    internal sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(new Action(() => d(state)));
        }

        public override void OperationStarted()
        {
            dispatcher.OperationStarted();
        }

        public override void OperationCompleted()
        {
            dispatcher.OperationCompleted();
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Dispatcher.UI;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        internal DateTime Due { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.UtcNow + Interval;
            IsEnabled = true;
            dispatcher.AddTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            dispatcher.RemoveTimer(this);
        }

        internal void Fire()
        {
            Due = Due + (Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1));
            var handler = Tick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

namespace System.Windows
{
    using System.Windows.Threading;

    public class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }
    }
}

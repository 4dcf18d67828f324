// Stand-in for the Windows Phone SDK (System.Windows.Threading): the phone's one UI dispatcher,
// headless. Work queued with BeginInvoke runs when the host or a test pumps it; timers run on
// the dispatcher's clock, which a test may move on. Not the phone's code.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherOperation
    {
        internal DispatcherOperation(Delegate method, object[] args)
        {
            Method = method;
            Arguments = args;
        }

        internal Delegate Method { get; private set; }

        internal object[] Arguments { get; private set; }
    }

    public sealed class Dispatcher
    {
        private readonly object gate = new object();
        private readonly Queue<DispatcherOperation> queue = new Queue<DispatcherOperation>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private TimeSpan clockOffset = TimeSpan.Zero;
        private int outstanding;

        internal static readonly Dispatcher UI = new Dispatcher();

        internal Dispatcher()
        {
            SynchronizationContext = new DispatcherSynchronizationContext(this);
        }

        /// <summary>Stand-in: the context that posts onto this dispatcher (as WebClient's completions did on the phone).</summary>
        public SynchronizationContext SynchronizationContext { get; private set; }

        /// <summary>Stand-in: the dispatcher's clock (real time, moved on by <see cref="Advance"/>).</summary>
        public DateTime Now
        {
            get { lock (gate) { return DateTime.UtcNow + clockOffset; } }
        }

        public bool CheckAccess()
        {
            return true;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return BeginInvoke((Delegate)a);
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            var operation = new DispatcherOperation(d, args);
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

        /// <summary>Stand-in: the number of asynchronous operations (web requests, Guide boxes) still running.</summary>
        public int PendingOperations
        {
            get { return Volatile.Read(ref outstanding); }
        }

        /// <summary>Stand-in: runs what is queued and the timers that are due; returns how many ran.</summary>
        public int RunPending()
        {
            var previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            try
            {
                int count = 0;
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
                            var now = DateTime.UtcNow + clockOffset;
                            foreach (var timer in timers)
                            {
                                if (timer.Due <= now && (dueTimer == null || timer.Due < dueTimer.Due))
                                {
                                    dueTimer = timer;
                                }
                            }
                        }
                    }
                    if (operation != null)
                    {
                        Invoke(operation.Method, operation.Arguments);
                    }
                    else if (dueTimer != null)
                    {
                        dueTimer.Fire();
                    }
                    else
                    {
                        return count;
                    }
                    count++;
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

        /// <summary>Stand-in: waits up to the timeout for work to arrive (the host's idle wait).</summary>
        public void WaitForWork(TimeSpan timeout)
        {
            signal.WaitOne(timeout);
        }

        /// <summary>Stand-in: moves the dispatcher's clock on and runs what fell due.</summary>
        public void Advance(TimeSpan time)
        {
            lock (gate)
            {
                clockOffset += time;
            }
            RunPending();
        }

        /// <summary>Stand-in: forgets queued work, timers and the clock offset.</summary>
        public void Reset()
        {
            lock (gate)
            {
                queue.Clear();
                timers.Clear();
                clockOffset = TimeSpan.Zero;
                outstanding = 0;
            }
        }

        private static void Invoke(Delegate method, object[] args)
        {
            var action = method as Action;
            try
            {
                if (action != null)
                {
                    action();
                }
                else
                {
                    method.DynamicInvoke(args);
                }
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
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

        public override void Send(SendOrPostCallback d, object state)
        {
            d(state);
        }

        public override void OperationStarted()
        {
            dispatcher.OperationStarted();
        }

        public override void OperationCompleted()
        {
            dispatcher.OperationCompleted();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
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
            Due = dispatcher.Now + Interval;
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

// Stand-in for Android's main thread and its Looper: one thread that the host owns, running a
// queue of work in order. RunOnUiThread, Handler.Post and await continuations on the UI thread
// run here. Tasks that the UI thread's work starts (Task.Factory.StartNew, and their await
// continuations) run on the pool and count as its work until they end, as a page's rows that a
// background task builds and posts back.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Host
{
    public sealed class UiLoop
    {
        private readonly object sync = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly Thread thread;
        private readonly BackgroundScheduler background;
        private int running;

        internal UiLoop()
        {
            background = new BackgroundScheduler(this);
            thread = new Thread(Loop) { IsBackground = true, Name = "Android UI thread" };
            thread.Start();
        }

        /// <summary>True when the calling code runs on the UI thread.</summary>
        public bool IsCurrent => Thread.CurrentThread == thread;

        /// <summary>Queues work for the UI thread.</summary>
        public void Post(Action action)
        {
            lock (sync)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Queues work after a delay, as Handler.PostDelayed does.</summary>
        public void PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) { Post(action); return; }
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); Post(action); }, null, delayMillis, Timeout.Infinite);
        }

        /// <summary>Runs on the UI thread and waits for it; exceptions reach the caller.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent) return func();
            T result = default;
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
            return result;
        }

        /// <summary>
        /// Waits until the queue is empty and no work runs, on this thread or in the tasks it
        /// started (or the timeout passes).
        /// </summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            if (IsCurrent) return true;
            var end = DateTime.UtcNow + timeout;
            lock (sync)
            {
                while (queue.Count > 0 || running > 0 || background.Count > 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(sync, left);
                }
            }
            return true;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            while (true)
            {
                Action next;
                lock (sync)
                {
                    while (queue.Count == 0) Monitor.Wait(sync);
                    next = queue.Dequeue();
                    running++;
                }
                // Run as a task of the background scheduler, so that it is TaskScheduler.Current
                // for the tasks this work starts.
                var work = new Task(next);
                try
                {
                    work.RunSynchronously(background);
                    if (work.IsFaulted) AndroidHost.ReportError(work.Exception.InnerException);
                }
                finally
                {
                    lock (sync)
                    {
                        running--;
                        Monitor.PulseAll(sync);
                    }
                }
            }
        }

        /// <summary>Runs tasks on the pool and counts those queued or running.</summary>
        private sealed class BackgroundScheduler : TaskScheduler
        {
            private readonly UiLoop loop;
            private int count;

            public BackgroundScheduler(UiLoop loop) { this.loop = loop; }

            public int Count => count;

            protected override void QueueTask(Task task)
            {
                lock (loop.sync) count++;
                ThreadPool.UnsafeQueueUserWorkItem(_ =>
                {
                    try { TryExecuteTask(task); }
                    finally
                    {
                        lock (loop.sync)
                        {
                            count--;
                            Monitor.PulseAll(loop.sync);
                        }
                    }
                }, null);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => !taskWasPreviouslyQueued && TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks() => null;
        }

        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            private readonly UiLoop loop;

            public UiSynchronizationContext(UiLoop loop) { this.loop = loop; }

            public override void Post(SendOrPostCallback d, object state) => loop.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => loop.Invoke(() => { d(state); return 0; });

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

// Stands in for the phone's main (UI) thread: one thread that runs queued work in order, with a
// SynchronizationContext so that awaits started on it come back to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Xamarin.Forms.Headless
{
    internal static class UiThread
    {
        private static readonly Queue<Action> Queue = new Queue<Action>();
        private static Thread _thread;
        private static bool _running;

        public static bool IsCurrent => Thread.CurrentThread == _thread;

        public static void Start()
        {
            lock (Queue)
            {
                if (_thread != null)
                    return;

                _thread = new Thread(Loop) { IsBackground = true, Name = "UI thread" };
                _thread.Start();
            }
        }

        public static void Post(Action action)
        {
            lock (Queue)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Queue);
            }
        }

        /// <summary>Waits until nothing is queued or running on the UI thread.</summary>
        public static bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            lock (Queue)
            {
                while (Queue.Count > 0 || _running)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(Queue, left))
                        return false;
                }

                return true;
            }
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            while (true)
            {
                Action action;
                lock (Queue)
                {
                    _running = false;
                    Monitor.PulseAll(Queue);
                    while (Queue.Count == 0)
                        Monitor.Wait(Queue);
                    action = Queue.Dequeue();
                    _running = true;
                }

                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    // On a phone this would end the app; here it is shown and the loop goes on.
                    HeadlessPlatform.Show("error", exception.ToString());
                }
            }
        }

        private class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                {
                    d(state);
                    return;
                }

                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    UiThread.Post(() =>
                    {
                        try { d(state); }
                        catch (Exception exception) { error = exception; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                        throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

// Part of the stand-in device (stubs/AndroidHost): the app's UI thread, one thread running the
// actions posted to it in order; Send runs an action on it and waits.
namespace AndroidHost
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;

    public class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _busy;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public DateTime LastActive { get; private set; } = DateTime.UtcNow;

        public bool Idle
        {
            get { return _queue.Count == 0 && _busy == 0; }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            LastActive = DateTime.UtcNow;
            _queue.Add(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _thread)
            {
                d(state);
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }

            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>Waits until nothing has been posted for a while, or at most the limit.</summary>
        public void WaitIdle(TimeSpan quiet, TimeSpan limit)
        {
            var end = DateTime.UtcNow + limit;
            while (DateTime.UtcNow < end && !(Idle && DateTime.UtcNow - LastActive > quiet))
            {
                Thread.Sleep(20);
            }
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // An exception thrown by a posted action is printed and the loop goes on,
                    // unlike Android, where an uncaught exception on the main thread ends the app.
                    Console.Error.WriteLine("UI thread: " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                    LastActive = DateTime.UtcNow;
                }
            }
        }
    }
}

/*
 * Runs a callback with its state object after an initial delay and then once per period, until
 * cancelled or disposed. It reuses its base CancellationTokenSource token for all of its delays. A
 * period of zero or less runs the callback only once. The last constructor flag chooses between
 * calling the callback inline, which waits for it, or starting it on the thread pool without
 * waiting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Utils
{
    public sealed class Timer : CancellationTokenSource
    {
        public Timer(
            Action<object> callback, object state,
            int millisecondsDueTime, int millisecondsPeriod,
            bool waitForCallbackBeforeNextPeriod = false)
        {
            // OnlyOnRanToCompletion skips the loop entirely when cancellation happens during the
            // initial delay.
            Task.Delay(millisecondsDueTime, Token).ContinueWith(async (t, s) =>
            {
                var tuple = (Tuple<Action<object>, object>)s;
                while (!IsCancellationRequested)
                {
                    if (waitForCallbackBeforeNextPeriod)
                        tuple.Item1(tuple.Item2);
                    else
                        Task.Run(() => tuple.Item1(tuple.Item2));

                    // Cancelling during this delay makes the awaited Task.Delay throw, which ends
                    // the loop.
                    if (millisecondsPeriod > 0)
                        await Task.Delay(millisecondsPeriod, Token).ConfigureAwait(false);
                    else
                        return;
                }
            }, Tuple.Create(callback, state),
            CancellationToken.None,
            TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing cancels the token, which stops any pending delay and the loop with it.
            if (disposing)
                Cancel();
            base.Dispose(disposing);
        }
    }
}

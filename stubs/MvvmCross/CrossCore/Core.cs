// Stand-in for MvvmCross 3's main-thread dispatcher (Cirrious.CrossCore.Core). The stand-in device
// has no separate UI thread, so the action runs at once on the caller's thread, one at a time.
namespace Cirrious.CrossCore.Core
{
    using System;

    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        private readonly object _uiLock = new object();

        public bool RequestMainThreadAction(Action action)
        {
            lock (_uiLock)
            {
                action();
            }

            return true;
        }
    }
}

// Stand-in for Android.App's services (Mono.Android): Service, whose lifecycle the host runs by
// calling its public methods, and IntentService, which handles each started intent at once.
namespace Android.App
{
    using Android.Content;
    using Android.OS;

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2
    }

    // Only passed on; a literal 0 stands for no flags.
    public enum StartCommandFlags
    {
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }
    }

    public abstract class IntentService : Service
    {
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            OnHandleIntent(intent);
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        protected abstract void OnHandleIntent(Intent intent);
    }
}

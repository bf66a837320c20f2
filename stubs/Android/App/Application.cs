// Stand-in for Android.App.Application (Mono.Android), plus the hooks through which the host plays
// the device: it sets ResourceType (the app's Resource class) and SynchronizationContext (its UI
// thread), and subscribes to the events raised when the app starts or finishes an activity, shows
// or hides a dialog, or posts a notification. Creating an Application makes it Application.Context.
namespace Android.App
{
    using System;
    using System.Threading;
    using Android.Content;

    public class Application : Context
    {
        public Application()
        {
            Context = this;
        }

        public static event Action<Context, Intent> ActivityStarting;

        public static event Action<Activity> ActivityFinishing;

        public static event Action<Dialog> DialogShown;

        public static event Action<Dialog> DialogHidden;

        public static event Action<int, Notification> NotificationPosted;

        public static Context Context { get; private set; }

        public static SynchronizationContext SynchronizationContext { get; set; } = new SynchronizationContext();

        public static Type ResourceType { get; set; }

        public virtual void OnCreate()
        {
        }

        internal static void OnActivityStarting(Context context, Intent intent)
        {
            ActivityStarting?.Invoke(context, intent);
        }

        internal static void OnActivityFinishing(Activity activity)
        {
            ActivityFinishing?.Invoke(activity);
        }

        internal static void OnDialogShown(Dialog dialog)
        {
            DialogShown?.Invoke(dialog);
        }

        internal static void OnDialogHidden(Dialog dialog)
        {
            DialogHidden?.Invoke(dialog);
        }

        internal static void OnNotificationPosted(int id, Notification notification)
        {
            NotificationPosted?.Invoke(id, notification);
        }
    }
}

// Stand-in for Android.App's notifications (Mono.Android): NotificationManager.Notify hands the
// notification to the host (Application.NotificationPosted); PendingIntent.Send starts its activity
// as a tap on the notification would.
namespace Android.App
{
    using System;
    using Android.Content;

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16
    }

    // Only passed on; a literal 0 stands for no flags.
    [Flags]
    public enum PendingIntentFlags
    {
    }

    public class Notification : Java.Lang.Object
    {
        public Notification(int icon, string tickerText)
        {
            Icon = icon;
            TickerText = tickerText;
        }

        public int Icon { get; private set; }

        public string TickerText { get; private set; }

        public NotificationFlags Flags { get; set; }

        public string ContentTitle { get; private set; }

        public string ContentText { get; private set; }

        public PendingIntent ContentIntent { get; private set; }

        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            ContentTitle = contentTitle;
            ContentText = contentText;
            ContentIntent = contentIntent;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        public void Notify(int id, Notification notification)
        {
            Application.OnNotificationPosted(id, notification);
        }
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context context;
        private readonly Intent intent;

        private PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored, unlike Android, which uses them to match and
            // update existing pending intents.
            return new PendingIntent(context, intent);
        }

        public void Send()
        {
            context.StartActivity(intent);
        }
    }
}

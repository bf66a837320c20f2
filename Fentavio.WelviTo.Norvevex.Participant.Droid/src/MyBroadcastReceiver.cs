/*
 * Receives push messages for the app and shows them as notifications. The broadcast receiver,
 * declared for the receive, registration and retry intents, hands them to PushHandlerService
 * through its generic base class. On registration, the service stores the registration id, removes
 * any earlier hub registrations for that id, and then registers again with a tag for the current
 * route type. An incoming message with a non-empty "message" extra becomes a notification that
 * opens the splash screen when tapped.
 */
using Android.App;
using Android.Content;
using PushSharp.Client;
using Android.Util;
using Android.OS;
using System.Collections.Generic;
using ByteSmith.WindowsAzure.Messaging;
using System.Text;
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Only senders holding the SEND permission can deliver broadcasts to this receiver.
    /// </summary>
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" },
        Categories=new string[] { "@PACKAGE_NAME@" } )]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    public class MyBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        // Holds the same single sender id that the service passes to its base constructor.
        public static string[] SENDER_IDS = new string[] { Fentavio.WelviTo.Norvevex.Participant.Droid.AndroidConstants.SenderId };

        public const string TAG = "MyBroadcastReceiver-GCM";
    }


    [Service] // Must use the service tag
    public class PushHandlerService : PushHandlerServiceBase
    {
        /// <summary>
        /// Set in OnRegistered and readable from anywhere; it is null until the first registration
        /// arrives.
        /// </summary>
        public static string RegistrationID { get; private set; }

        private NotificationHub Hub { get; set; }

        public PushHandlerService()
         : base(new string[] { AndroidConstants.SenderId })
        {
            Log.Info(MyBroadcastReceiver.TAG, "PushHandlerService() constructor");
        }

        /// <summary>
        /// Because this is async void, the base class cannot await it, so the awaited hub calls
        /// finish after the callback has returned.
        /// </summary>
        protected override async void OnRegistered(Context context, string registrationId)
        {
            Log.Verbose(MyBroadcastReceiver.TAG, "GCM Registered");
            RegistrationID = registrationId;
            Hub = new NotificationHub("YOUR_NOTIFICATION_HUB_NAME", "YOUR_NOTIFICATION_HUB_CONNECTION_STRING");
            try
            {
              // Removing every existing registration for this id first stops a re-registration
              // from keeping old tags. A failure here is swallowed, so registration still goes
              // ahead.
              await  Hub.UnregisterAllAsync(registrationId);
            }
            catch (Exception)
            {
            }

            List<string> tags = new List<string>();
            // The "G" format gives the enum member's name, so the hub can target devices by route
            // type.
            tags.Add(SessionState.RouteType.ToString("G"));

            //create a notification hub registration
            Registration hubRegistration;
            try
            {
                // The tag list decides which tagged hub sends reach this device. A failure is
                // swallowed and leaves no registration.
                hubRegistration = await Hub.RegisterNativeAsync(registrationId, tags);
            }
            catch (Exception)
            {
            }

        }

        protected override void OnError(Context context, string errorId)
        {
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(MyBroadcastReceiver.TAG, "GCM Message Received!");
            var msg = new StringBuilder();

            // Builds a dump of every extra as key=value lines. The null checks keep an intent
            // without extras from throwing.
            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                    msg.AppendLine(key + "=" + intent.Extras.Get(key).ToString());
            }

            string message = intent != null && intent.Extras != null ? intent.Extras.GetString("message") : null;
            // No notification is shown when the "message" extra is missing or empty.
            if (!string.IsNullOrEmpty(message))
            {
                createNotification("New message", message);
                return;
            }
        }

        /// <summary>
        /// Every call notifies with id 1, so a new message replaces the shown notification instead
        /// of adding another.
        /// </summary>
        void createNotification(string title, string desc)
        {
            //Create notification
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            //Create an intent to show ui
           var uiIntent = new Intent(this, typeof(SplashScreen));

            //Use Notification Builder
            var notification = new Notification(Android.Resource.Drawable.SymActionEmail, title);

            //Auto cancel will remove the notification once the user touches it
            notification.Flags = NotificationFlags.AutoCancel;

            //Set the notification info
            //we use the pending intent, passing our ui intent over which will get called
            //when the notification is tapped.
            notification.SetLatestEventInfo(this, title, desc, PendingIntent.GetActivity(this, 0, uiIntent, 0));

            //Show the notification
            notificationManager.Notify(1, notification);
        }
    }

	/// <summary>
	/// Android constants
	/// </summary>
	public static class AndroidConstants
    {
		/// <summary>
		/// The sender identifier.
		/// </summary>
        public const string SenderId = "YOUR_GCM_SENDER_ID";
    }
}

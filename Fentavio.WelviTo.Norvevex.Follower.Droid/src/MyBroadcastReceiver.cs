/*
 * Declares a GCM broadcast receiver that requires the GCM intents permission. It accepts message,
 * registration-callback and library-retry intents and hands them to PushHandlerService through the
 * PushSharp base classes. The service is built with the sender ids listed on the receiver.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PushSharp.Client;

namespace Fentavio.WelviTo.Norvevex.Follower.Droid
{
    [BroadcastReceiver(Permission = GcmConstants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new string[] { GcmConstants.INTENT_FROM_GCM_MESSAGE },
                  Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { GcmConstants.INTENT_FROM_GCM_REGISTRATION_CALLBACK },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[] { GcmConstants.INTENT_FROM_GCM_LIBRARY_RETRY },
        Categories = new string[] { "@PACKAGE_NAME@" })]
    public class MyBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        public const string TAG = "MyBroadcastReceiver-GCM";
        // Static and read by the PushHandlerService constructor, so its contents must be final
        // before the service is created.
        public static string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID" };
    }

    /// <summary>
    /// The follower registers for pushes but shows none.
    /// </summary>
    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        /// <summary>
        /// Passes the receiver's sender ids to the PushSharp base, which uses them when
        /// registering.
        /// </summary>
        public PushHandlerService()
            : base(MyBroadcastReceiver.SENDER_IDS)
        {
        }

        /// <summary>
        /// The registration id handed in here is neither stored nor sent on, so later code has
        /// nothing to read it from.
        /// </summary>
        protected override void OnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnMessage(Context context, Intent intent)
        {
        }

        protected override void OnError(Context context, string errorId)
        {
        }
    }
}

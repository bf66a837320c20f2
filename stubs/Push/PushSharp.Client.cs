// Stand-in for PushSharp.Client (the GCM client for Mono.Android). Nothing arrives by itself: the
// host delivers a push by passing an intent with action GcmConstants.INTENT_FROM_GCM_MESSAGE (the
// message in its extras) to the app's receiver's OnReceive, which runs the service named by the
// receiver; the service hands message intents to OnMessage.
namespace PushSharp.Client
{
    using System;
    using Android.App;
    using Android.Content;

    public static class GcmConstants
    {
        public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
        public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
    }

    public class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var service = (TService)Activator.CreateInstance(typeof(TService));
            service.OnCreate();
            service.OnStartCommand(intent, 0, 0);
            service.OnDestroy();
        }
    }

    public abstract class PushHandlerServiceBase : IntentService
    {
        protected PushHandlerServiceBase(params string[] senderIds)
        {
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        protected override void OnHandleIntent(Intent intent)
        {
            if (intent.Action == GcmConstants.INTENT_FROM_GCM_MESSAGE)
            {
                OnMessage(this, intent);
            }
        }
    }
}

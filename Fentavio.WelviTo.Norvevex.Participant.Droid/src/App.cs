/*
 * Ties the app's lifetime to the location service. OnCreate publishes the instance through Current
 * and requests the bind. Android later calls OnServiceConnected with the service's binder, which
 * is then handed on through the event.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Fentavio.WelviTo.Norvevex.Participant.Droid.Services;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// The Android application: it binds the location service when it starts and starts its
    /// location updates, then tells LocationServiceConnected.
    /// </summary>
    [Application]
    public class App : Application, IServiceConnection
    {
        public static App Current { get; private set; }

        /// <summary>
        /// The empty default delegate lets the event be raised with no subscribers without a null
        /// check.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs> LocationServiceConnected = delegate { };

        public override void OnCreate()
        {
            base.OnCreate();
            Current = this;
            // Bind.AutoCreate creates the service if it is not already running, so binding alone
            // starts it.
            BindService(new Intent(this, typeof(LocationService)), this, Bind.AutoCreate);
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // The cast throws InvalidCastException if the binder is not a LocationServiceBinder.
            var binder = (LocationServiceBinder)service;
            binder.IsBound = true;
            binder.Service.StartLocationUpdates();
            LocationServiceConnected(this, new ServiceConnectedEventArgs { Binder = service });
        }

        public void OnServiceDisconnected(ComponentName name)
        {
        }
    }
}

/*
 * Runs as an Android service that asks the system location manager for position updates. It
 * forwards each fix both to in-process subscribers, through events, and to the server, through the
 * shared socket. A client binds to get a LocationServiceBinder, takes the service from it, and
 * must call StartLocationUpdates itself, because neither creating nor starting the service
 * registers for updates. OnDestroy removes that registration. Each outgoing request carries the
 * participant id and network status read from the shared session state at the moment the fix
 * arrives.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using System;
using System.Threading.Tasks;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Services
{
    [Service]
    public class LocationService : Service, ILocationListener
    {
        #region Fields
        IBinder binder;
        /// <summary>
        /// The field initialiser resolves the manager once per instance from the application
        /// context, and it runs before OnCreate.
        /// </summary>
        protected LocationManager LocMgr = Application.Context.GetSystemService("location") as LocationManager;
        readonly string logTag = "LocationService";
        /// <summary>
        /// Each event starts with an empty delegate, so the callbacks below can raise it without a
        /// null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler<LocationChangedEventArgs> LocationChanged = delegate { };
        public event EventHandler<ProviderDisabledEventArgs> ProviderDisabled = delegate { };
        public event EventHandler<ProviderEnabledEventArgs> ProviderEnabled = delegate { };
        public event EventHandler<StatusChangedEventArgs> StatusChanged = delegate { };
        #endregion

        #region other
        public override void OnCreate()
        {
            base.OnCreate();
            Log.Debug(logTag, "OnCreate called in the Location Service");
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Log.Debug(logTag, "LocationService started");
            // Sticky asks Android to recreate the service after the system kills it. The intent
            // may then be null, but this method does not read it.
            return StartCommandResult.Sticky;
        }

        private async Task InitSocketConnection()
        {
            NorvevexSocket.SetInitTask();
            await NorvevexSocket.InitTask.ConfigureAwait(false);
        }
        #endregion

        #region Binders
        public override IBinder OnBind(Intent intent)
        {
            Log.Debug(logTag, "Client now bound to service");
            // Every bind creates a new binder, which replaces the stored one.
            binder = new LocationServiceBinder(this);
            return binder;
        }

        public void StartLocationUpdates()
        {
            //Location Manager
            var locationCriteria = new Criteria();

            locationCriteria.Accuracy = Accuracy.NoRequirement;
            locationCriteria.PowerRequirement = Power.NoRequirement;

            try
            {
                // Passing true limits the choice to providers that are currently enabled. If no
                // provider is enabled the result can be null, and the request that follows can
                // then throw; the catch only logs it.
                string locationProvider = LocMgr.GetBestProvider(locationCriteria, true);

                // The request that follows asks for updates at least 1,000,000 ms (about 16.7
                // minutes) and 5000 metres apart.
                Log.Debug(logTag, String.Format("You are about to get location updates via {0}",  locationProvider));
                // register with System Location Manager to recieve location updates based on criteria
                LocMgr.RequestLocationUpdates(locationProvider, 1000000, 5000, this);
                Log.Debug(logTag, "Now sending location updates");
            }
            catch (Exception ex)
            {
                Log.Debug(logTag, ex.ToString());
            }
        }
        #endregion

        public override void OnDestroy()
        {
            base.OnDestroy();
            LocMgr.RemoveUpdates(this);
            Log.Debug(logTag, "Service has been terminated");
        }

        public void OnLocationChanged(Location location)
        {
            // Local subscribers are notified before the socket send, so an exception thrown by a
            // handler stops the server report for that fix.
            LocationChanged(this,
                new LocationChangedEventArgs(location));

            // The timestamp uses the device's local time, not UTC.
            var locationRequest = new LocationRequest
            {
                Lat = location.Latitude,
                Lng = location.Longitude, 
                ParticipantId = ParticipantSessionState.Instance.RegisteredParticipantId,
                TimeStamp = DateTime.Now,
                NetworkStatus = ParticipantSessionState.NetworkStatus               
            };         

            NorvevexSocket.LocationRequest(locationRequest);
        }

        public void OnProviderDisabled(string provider)
        {
            ProviderDisabled(this,
                new ProviderDisabledEventArgs(provider));
        }

        public void OnProviderEnabled(string provider)
        {
            ProviderEnabled(this,
                new ProviderEnabledEventArgs(provider));
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
            StatusChanged(this,
                new StatusChangedEventArgs(provider, status, extras));
        }
    }

    public class LocationServiceBinder : Binder
    {
        protected LocationService service;

        public LocationServiceBinder (LocationService service)
        {
            this.service = service;
        }

        public LocationService Service
        {
            get { return service; }
        }

        public bool IsBound { get; set; }
    }

    /// <summary>
    /// Carries a binder to listeners of a service connection.
    /// </summary>
    public class ServiceConnectedEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }
}

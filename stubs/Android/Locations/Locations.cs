// Stand-in for Android.Locations (Mono.Android): the location manager gets no fix by itself; the
// host gives one with SetTestProviderLocation, which reaches every listener that asked for updates.
// Every provider counts as enabled and "gps" is the best one.
namespace Android.Locations
{
    using System;
    using System.Collections.Generic;
    using Android.OS;

    public enum Accuracy
    {
        NoRequirement = 0
    }

    public enum Power
    {
        NoRequirement = 0
    }

    // Only passed on.
    public enum Availability
    {
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        private readonly List<ILocationListener> listeners = new List<ILocationListener>();

        internal LocationManager()
        {
        }

        public string GetBestProvider(Criteria criteria, bool enabledOnly)
        {
            return "gps";
        }

        public bool IsProviderEnabled(string provider)
        {
            return true;
        }

        /// <summary>
        /// Provider, minTime and minDistance are ignored, where Android throttles updates by them;
        /// a listener added twice gets each fix twice.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// Ignores the provider: every listener gets the fix whatever provider it asked for, and no
        /// test provider needs adding first, where Android throws for one not added.
        /// </summary>
        public void SetTestProviderLocation(string provider, Location location)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.OnLocationChanged(location);
            }
        }
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }

        public Power PowerRequirement { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; private set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class LocationChangedEventArgs : EventArgs
    {
        public LocationChangedEventArgs(Location location)
        {
            Location = location;
        }

        public Location Location { get; private set; }
    }

    public class ProviderDisabledEventArgs : EventArgs
    {
        public ProviderDisabledEventArgs(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; private set; }
    }

    public class ProviderEnabledEventArgs : EventArgs
    {
        public ProviderEnabledEventArgs(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; private set; }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public StatusChangedEventArgs(string provider, Availability status, Bundle extras)
        {
            Provider = provider;
            Status = status;
            Extras = extras;
        }

        public string Provider { get; private set; }

        public Availability Status { get; private set; }

        public Bundle Extras { get; private set; }
    }
}

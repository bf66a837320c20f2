/*
 * Base for platform reachability monitors: subclasses call OnNetworkStatusChanged, which refreshes
 * RemoteHostStatus through UpdateStatus and then raises NetworkStatusChangedEvent carrying that
 * status.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager
{
    using System;

    public abstract class BaseConnectivityManager : IConnectivityManager
    {
        /// <summary>
        /// Static, so a Start call with a non-blank name changes the host for every instance.
        /// </summary>
        protected static string HostName = "8.8.8.8";

        public event EventHandler<NetworkStatusEventArgs> NetworkStatusChangedEvent;

        protected ENetworkStatus RemoteHostStatus { get; set; }
        
        public virtual void Start(string hostName = "")
        {
            if (!string.IsNullOrWhiteSpace(hostName))
            {
                BaseConnectivityManager.HostName = hostName;
            }
        }

        public abstract void Stop();

        protected void OnNetworkStatusChanged(object sender)
        {
            // Runs first so that the event raised next reports the refreshed status, not the
            // previous one.
            this.UpdateStatus();
            this.InvokeNetworkStatusChanged(sender);
        }

        protected abstract void UpdateStatus();

        protected void InvokeNetworkStatusChanged(object sender)
        {
            if (this.NetworkStatusChangedEvent != null)
            {
                this.NetworkStatusChangedEvent(this, new NetworkStatusEventArgs(this.RemoteHostStatus));
            }
        }
    }
}

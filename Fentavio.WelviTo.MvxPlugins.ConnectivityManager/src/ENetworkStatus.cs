/*
 * Reachability states and the event arguments carrying one of them; Status is fixed at
 * construction.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager
{
    using System;

    public class NetworkStatusEventArgs : EventArgs
    {
        public NetworkStatusEventArgs(ENetworkStatus networkstatus)
        {
            this.Status = networkstatus;
        }

        public ENetworkStatus Status { get; private set; }
    }
  
    public enum ENetworkStatus
    {
        /// <summary>
        /// Unknown is zero, so it is the value RemoteHostStatus holds before any update.
        /// </summary>
        Unknown = 0,
        NotReachable = 1,
        Reachable = 2,
        ReachableViaCarrierDataNetwork = 3,
        ReachableViaWiFiNetwork = 4,
    }
}

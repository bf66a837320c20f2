/*
 * Contract for starting and stopping reachability monitoring and for subscribing to status change
 * events.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager
{
    using System;

    public interface IConnectivityManager
    {
        event EventHandler<NetworkStatusEventArgs> NetworkStatusChangedEvent;

        void Start(string hostName = "");
        void Stop();
    }
}

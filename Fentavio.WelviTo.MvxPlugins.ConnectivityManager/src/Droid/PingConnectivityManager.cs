/*
 * Android connectivity probe. The constructor sets the probe host from the environment setting,
 * and Start additionally raises a status-changed event. UpdateStatus pings the host, mapping only
 * a successful reply to Reachable.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager.Droid
{
    using System;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;

    /// <summary>
    /// Pings the probe host when started and reports it reachable or not. The setting
    /// NORVEVEX_CONNECTIVITY_HOST, where set, replaces the default probe host.
    /// </summary>
    public class PingConnectivityManager : BaseConnectivityManager
    {
        public const string HostSetting = "NORVEVEX_CONNECTIVITY_HOST";

        public PingConnectivityManager()
        {
            // This calls base.Start rather than the override, so construction raises no event. An
            // unset variable passes null as the host.
            base.Start(Environment.GetEnvironmentVariable(HostSetting));
        }

        public override void Start(string hostName = "")
        {
            base.Start(hostName);
            // The event is raised on a thread-pool thread, so handlers must not assume the UI
            // thread.
            Task.Run(() => this.OnNetworkStatusChanged(this));
        }

        public override void Stop()
        {
        }

        protected override void UpdateStatus()
        {
            try
            {
                using (var ping = new Ping())
                {
                    // 3000 is the timeout in milliseconds. A timeout returns TimedOut, which maps
                    // to NotReachable. Only PingException is caught.
                    this.RemoteHostStatus = ping.Send(HostName, 3000).Status == IPStatus.Success
                        ? ENetworkStatus.Reachable
                        : ENetworkStatus.NotReachable;
                }
            }
            catch (PingException)
            {
                this.RemoteHostStatus = ENetworkStatus.NotReachable;
            }
        }
    }
}

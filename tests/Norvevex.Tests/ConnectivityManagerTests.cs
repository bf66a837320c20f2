/*
 * Checks that the ping-based connectivity manager reports whether a host can be reached, both when
 * resolved through the plugin loader with its host from an environment setting and when
 * constructed directly. StartAndWaitForStatus subscribes before Start so the first status event
 * cannot be missed, and it fails after ten seconds when no event arrives.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Plugins;
    using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
    using Fentavio.WelviTo.MvxPlugins.ConnectivityManager.Droid;
    using Xunit;

    public class ConnectivityManagerTests
    {
        private static Task<ENetworkStatus> StartAndWaitForStatus(IConnectivityManager manager, string host)
        {
            var status = new TaskCompletionSource<ENetworkStatus>();
            manager.NetworkStatusChangedEvent += (sender, e) => status.TrySetResult(e.Status);
            manager.Start(host);
            return status.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        [Fact]
        public async Task PluginLoaderRegistersAManagerThatReportsTheSetHostReachable()
        {
            Environment.SetEnvironmentVariable(PingConnectivityManager.HostSetting, "127.0.0.1");
            Mvx.RegisterSingleton<IMvxPluginManager>(new MvxPluginManager());

            PluginLoader.Instance.EnsureLoaded();
            var manager = Mvx.Resolve<IConnectivityManager>();

            Assert.Equal(ENetworkStatus.Reachable, await StartAndWaitForStatus(manager, string.Empty));
        }

        [Fact]
        public async Task AHostThatCannotBeReachedReportsNotReachableAndAnEmptyHostKeepsIt()
        {
            var manager = new PingConnectivityManager();
            Assert.Equal(ENetworkStatus.NotReachable, await StartAndWaitForStatus(manager, "no-such-host.invalid"));

            // The second call adds a new handler. The first handler's source is already completed,
            // so its TrySetResult does nothing, and only the new task sees the status for the
            // blank host.
            Assert.Equal(ENetworkStatus.NotReachable, await StartAndWaitForStatus(manager, " "));
        }
    }
}

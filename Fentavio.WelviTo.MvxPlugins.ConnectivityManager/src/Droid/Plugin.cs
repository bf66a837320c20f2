/*
 * MvvmCross plugin entry: Load registers one ping-based manager as the shared
 * IConnectivityManager.
 */
namespace Fentavio.WelviTo.MvxPlugins.ConnectivityManager.Droid
{
    using Cirrious.CrossCore;
    using Cirrious.CrossCore.Plugins;

    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterSingleton<IConnectivityManager>(new PingConnectivityManager());
        }
    }
}

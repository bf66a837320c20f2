using System.Globalization;
using Acr.MvvmCross.Plugins.DeviceInfo;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Participant.Droid
{
    /// <summary>
    /// Creates the core app with the device's language, after the plugins the core resolves:
    /// the AlertDialog plugin comes through its bootstrap, the device info and the connectivity
    /// plugin here.
    /// </summary>
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext)
            : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new Core.App(CultureInfo.CurrentUICulture.Name);
        }

        protected override void InitializeLastChance()
        {
            Mvx.RegisterSingleton<IDeviceInfoService>(new DeviceInfoService());
            MvxPlugins.ConnectivityManager.PluginLoader.Instance.EnsureLoaded();
        }
    }
}

/*
 * Registers the version-info, Twitter and local-storage services as singletons in the MvvmCross
 * container, so later Mvx.Resolve calls share one instance each.
 */
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Fma.Mvx.Services
{
    public static class FmaServiceBindings
    {
        public static void RegisterBindings()
        {
            Cirrious.CrossCore.Mvx.RegisterSingleton<IVersionInfoService>(() => new VersionInfoService());
            Cirrious.CrossCore.Mvx.RegisterSingleton<ITwitterService>(() => new TwitterService());
            Cirrious.CrossCore.Mvx.RegisterSingleton<ILocalStorageService>(() => new LocalStorageService());
        }
    }
}

/*
 * Registers the local object storage services with the MvvmCross IoC container, one per domain
 * type, each as a singleton. Every later Mvx.Resolve of ILocalObjectStorageService<T> for one of
 * these types returns the same shared instance, so this must run before any of them is resolved.
 */
using Fentavio.WelviTo.Fma.Mvx.Services;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public static class ServiceBindings
    {
        public static void RegisterBindings()
        {
            #region Local services

            // The factory overload defers building each service until it is first resolved, and
            // then keeps that one instance for every later resolve.
            Mvx.RegisterSingleton<ILocalObjectStorageService<About>>(() => new LocalObjectStorageService<About>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Alert>>(() => new LocalObjectStorageService<Alert>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Almanac>>(() => new LocalObjectStorageService<Almanac>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<News>>(() => new LocalObjectStorageService<News>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Friend>>(() => new LocalObjectStorageService<Friend>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<History>>(() => new LocalObjectStorageService<History>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Participant>>(() => new LocalObjectStorageService<Participant>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<RouteInformation>>(() => new LocalObjectStorageService<RouteInformation>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Weather>>(() => new LocalObjectStorageService<Weather>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Route>>(() => new LocalObjectStorageService<Route>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Poi>>(() => new LocalObjectStorageService<Poi>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<NorvevexDay>>(() => new LocalObjectStorageService<NorvevexDay>());
            // A new domain type needs its own line here, because resolving an unregistered
            // ILocalObjectStorageService<T> fails at runtime.
            Mvx.RegisterSingleton<ILocalObjectStorageService<StartBlock>>(() => new LocalObjectStorageService<StartBlock>());

            #endregion
        }
    }
}

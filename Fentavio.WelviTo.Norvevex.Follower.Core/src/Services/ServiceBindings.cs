/*
 * Registers local object storage services for History and Lbm with the MvvmCross container as
 * singletons, so every later resolve of either interface returns one shared instance.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using System;
using Fentavio.WelviTo.Norvevex.Follower.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Services
{
    public static class ServiceBindings
    {
        public static void RegisterBindings()
        {
            // The factory overload lets the container build each storage when it is first
            // resolved. The two registrations do not depend on each other.
            Mvx.RegisterSingleton<ILocalObjectStorageService<History>>(new Func<ILocalObjectStorageService<History>>(() =>
            {
                return new LocalObjectStorageService<History>();
            }));

            Mvx.RegisterSingleton<ILocalObjectStorageService<Lbm>>(new Func<ILocalObjectStorageService<Lbm>>(() =>
            {
                return new LocalObjectStorageService<Lbm>();
            }));
        }
    }
}

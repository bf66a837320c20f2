/*
 * Registers the sync service and the CMS file local storage service as singletons in the MvvmCross
 * IoC container. Business.CmsFile resolves the storage service, so this must run before Refresh or
 * PersistLocal.
 */
using Fentavio.WelviTo.Fma.Mvx.Cms.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Fma.Mvx.Cms
{
    public static class CmsBindings
    {
        public static void RegisterBindings()
        {
            Cirrious.CrossCore.Mvx.RegisterSingleton<ISyncService>(() => new SyncService());
            Cirrious.CrossCore.Mvx.RegisterSingleton<ILocalObjectStorageService<Cms.CmsFile>>(() => new LocalObjectStorageService<Cms.CmsFile>());
        }
    }
}

/*
 * Registers one shared local object storage service for History and one for Lbm in the Mvx
 * container, so everything that resolves either interface gets that single instance.
 */
namespace Fentavio.WelviTo.Norvevex.Participant.Core
{
    using Cirrious.CrossCore;
    using Services;
    using Shared.Core.Domain;
    using Services.Interfaces;
    using Fma.Mvx.Services;
    using Fma.Mvx.Services.Interfaces;

    public static class ServiceBindings
    {
        /// <summary>
        /// Must run before anything asks Mvx for either storage interface, or the container has no
        /// registration to hand out.
        /// </summary>
        public static void RegisterBindings()
        {
            Mvx.RegisterSingleton<ILocalObjectStorageService<History>>(() => new LocalObjectStorageService<History>());
            Mvx.RegisterSingleton<ILocalObjectStorageService<Domain.Lbm>>(() => new LocalObjectStorageService<Domain.Lbm>());
        }
    }
}

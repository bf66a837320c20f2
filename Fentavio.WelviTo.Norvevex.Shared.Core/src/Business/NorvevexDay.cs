/*
 * Keeps the in-memory NorvevexDay list in step with local storage and notifies subscribers after
 * each change. Store replaces the list with the given entities and persists it. RefreshInitRefesh
 * reloads the list from the local object storage resolved through Mvx.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class NorvevexDay :
        BaseListBusiness<NorvevexDay, Domain.NorvevexDay, INorvevexDayService>
    {
        public static async Task Store(IList<Domain.NorvevexDay> domainEntities)
        {
            // Clearing first makes the given list replace the stored set instead of merging into
            // it.
            Storage.Storage.Clear();
            foreach (var domainEntity in domainEntities)
            {
                Save(domainEntity);
            }
            await PersistLocalAsync().ConfigureAwait(false);
            PublishToSubscribers();
        }

        public static async Task RefreshInitRefesh()
        {
            var data = await Mvx.Resolve<ILocalObjectStorageService<Domain.NorvevexDay>>().GetAllObjectsAsync().ConfigureAwait(false);

            // Both branches call RefreshStorage, so an empty result still clears the list.
            if (data.Any())
                RefreshStorage(data);
            else
                RefreshStorage(new List<Domain.NorvevexDay>());

            PublishToSubscribers();
        }
    }
}

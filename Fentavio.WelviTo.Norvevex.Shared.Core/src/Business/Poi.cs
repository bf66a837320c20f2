using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Poi : BaseListBusinessGenKey<Poi, Domain.Poi, IPoiService>
    {
        /// <summary>
        /// This replaces the whole stored set with the given list and persists it. Unlike
        /// NorvevexDay.Store, it does not notify subscribers.
        /// </summary>
        public static async Task Store(IList<Domain.Poi> domainEntities)
        {
            Storage.Storage.Clear();
            foreach (var domainEntity in domainEntities)
            {
                Save(domainEntity);
            }
            await PersistLocalAsync().ConfigureAwait(false);
        }
    }
}

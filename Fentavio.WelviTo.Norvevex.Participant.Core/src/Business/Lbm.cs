/*
 * Fetches the message list from the resolved ILbmService, rebuilds the shared static storage from
 * it keyed by each entity's id string, then saves storage locally and notifies subscribers. Each
 * HasNotificationScheduled flag already held for an id is copied onto the fresh entry, so fetching
 * again keeps that state. UpdateHasNotificationScheduled sets the flag on one stored entry and
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    public class Lbm : BaseListBusiness<Lbm, Domain.Lbm, ILbmService>
    {
        public static async Task UpdateFromBackend()
        {
            try
            {
                var lbms = await Mvx.Resolve<ILbmService>().GetLbms().ConfigureAwait(false);

                if (lbms.Any())
                {
                    RefreshStorage(lbms);
                }
                else
                {
                    // An empty result still goes through RefreshStorage, which clears every stored
                    // message.
                    RefreshStorage(new List<Domain.Lbm>());
                }

                await PersistLocalAsync().ConfigureAwait(false);
                PublishToSubscribers();
            }
            catch (Exception)
            {
            }
        }

        protected new static void RefreshStorage(IList<Domain.Lbm> domainEntities)
        {
            var items = domainEntities.Select(domainEntity => new Lbm
            {
                DomainEntity = domainEntity
            }).ToList();

            // Messages the backend no longer lists are dropped.
            var oldLbms = new Dictionary<string, Lbm>(Storage.Storage);
            Storage.Storage.Clear();
            foreach (var item in items)
            {
                Lbm oldLbm;
                // For example, if id 7 was stored with the flag true, the new id 7 entry gets true
                // whatever the fetch returned.
                if (oldLbms.TryGetValue(item.DomainEntity.Id.ToString(), out oldLbm))
                {
                    item.DomainEntity.HasNotificationScheduled = oldLbm.DomainEntity.HasNotificationScheduled;
                }
                Storage[item.DomainEntity.Id.ToString()] = item;
            }
        }

        public async Task UpdateHasNotificationScheduled(string id)
        {
            var lbm = Storage[id];
            if (lbm != null)
            {
                lbm.DomainEntity.HasNotificationScheduled = true;
                Storage[id] = lbm;
            }

            // Saving runs whether or not the id was found.
            await PersistLocalAsync();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;

using NorvevexShared = Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    /// <summary>
    /// Business object for the participant's walk history. The list-handling and local storage come
    /// from the shared base list business.
    /// </summary>
    public class History : Fma.Mvx.Business.BaseListBusiness<History, NorvevexShared.History, IHistoryService>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="History"/> class.
        /// </summary>
        public History()
        {
        }

        /// <summary>
        /// Store participant history.
        /// </summary>
        /// <param name="domainEntities">Set of domain entities</param>
        public static async Task Store(IList<NorvevexShared.History> domainEntities)
        {
            // First initialization
            Initialize();

            // Save each domain entity
            if (domainEntities != null)
            {
                // Entities are saved one by one and nothing is written to the device until the
                // loop ends.
                foreach (var domainEntity in domainEntities)
                {
                    Save(domainEntity);
                }
            }

            // This runs even when the list is null, so the local store is still written with
            // whatever it already held.
            await PersistLocalAsync();
        }
    }
}

/*
 * Serves as the participant app's IHistoryService, exposing asynchronous retrieval of History
 * entities either as a whole list or as a single entity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Melrivan.Uncommon.Net;
using Fentavio.WelviTo.Norvevex.Participant.Core.Security;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services
{
    public class HistoryService : IHistoryService
	{
        #region IBaseService implementation

        /// <summary>
        /// Belongs to the IBaseService contract grouped in this region, alongside GetEntityAsync
        /// for a single item.
        /// </summary>
        public Task<IList<History>> GetEntitiesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<History> GetEntityAsync()
        {
            throw new NotImplementedException();
		}

		#endregion
	}
}

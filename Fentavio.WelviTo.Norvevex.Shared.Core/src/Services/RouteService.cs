/*
 * Requests the current day's routes from the app's own API rather than the CMS, and returns the
 * deserialized RouteReponse. Only the last sync date is sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class RouteService : IRouteService
    {
        public async Task<RouteReponse> GetCurrentAppRoutes()
        {

            var headers = new UncommonHttpHeaders();
            // The header is named "LastSyncDate", not the "LastCmsSyncDate" used by the CMS
            // services.
            headers.TryAddWithoutValidation("LastSyncDate", SessionState.LastSyncDate.ToString(CultureInfo.InvariantCulture));
            // The URL is ApiUrl joined to the path with a slash; for example, an ApiUrl of "A"
            // gives "A/norvevex/CurrentNorvevexDay". There is no availability check, Authorized
            // flag or Timeout here. ConfigureAwait(false) lets the continuation run off the
            // caller's synchronization context.
            var response = await UncommonRequestHelper.ProcessGetRequestAsync<RouteReponse>(String.Format("{0}/{1}", Utils.NorvevexConstants.ApiUrl, "norvevex/CurrentNorvevexDay"), new UncommonRequestOptions { Headers = headers }).ConfigureAwait(false);
            return response.Result;
        }

        public Task<IList<Domain.Route>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Domain.Route> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }
    }

}

/*
 * Retrieves route information as a list of RouteInformation from the CMS "Route" endpoint. It uses
 * the same steps as the other CMS-backed services: check endpoint availability, build headers from
 * session state, send an authorized GET, and return the deserialized result. When no endpoints are
 * available, it returns an empty list and sends no request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class RouteInformationService : IRouteInformationService
    {
        public async Task<IList<Domain.RouteInformation>> GetRouteInformationsAsync()
        {
            IList<Domain.RouteInformation> routeInfo;
            if(await CmsServiceInfo.Default.HasEndpointsAvailable())
            {
                var headers = new UncommonHttpHeaders();
                headers.TryAddWithoutValidation("LastCmsSyncDate", SessionState.LastSyncDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                headers.TryAddWithoutValidation("Accept-Language", Language.GetLanguageTag(SessionState.LocalizedLanguageCode));
                // The key "Route" selects the address from CmsServiceInfo.Default, the same
                // provider that answered the availability check above.
                string uriString = CmsServiceInfo.Default.GetApiEndpoint("Route");
                var response = await UncommonRequestHelper.ProcessGetRequestAsync<IList<Domain.RouteInformation>>(uriString, new UncommonRequestOptions { Authorized = true, Headers = headers, Timeout = 12000 });
                routeInfo = response.Result;
            }
            else
            {
                // Returning an empty list keeps the result non-null in the no-endpoint case, so
                // callers can iterate it directly.
                routeInfo = new List<Domain.RouteInformation>();
            }

            return routeInfo;
        }

        public Task<IList<Domain.RouteInformation>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Domain.RouteInformation> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }
    }
}

/*
 * Fetches news items from the CMS "News" endpoint, sending the last sync date and the session
 * language as headers. When CmsServiceInfo reports no endpoints available, it returns an empty
 * list instead. GetNewsAsync is the only member that does work; the other two throw
 * NotImplementedException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class NewsService : INewsService
    {
        public async Task<IList<Domain.News>> GetNewsAsync()
        {
            IList<Domain.News> news;
            // The availability check runs before any header is built, so with no endpoints the
            // method returns without making a request.
            if(await CmsServiceInfo.Default.HasEndpointsAvailable())
            {
                var headers = new UncommonHttpHeaders();
                // The invariant culture keeps this header text the same on every device, whatever
                // its regional settings.
                headers.TryAddWithoutValidation("LastCmsSyncDate", SessionState.LastSyncDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                headers.TryAddWithoutValidation("Accept-Language", Language.GetLanguageTag(SessionState.LocalizedLanguageCode));
                string uriString = CmsServiceInfo.Default.GetApiEndpoint("News");
                var response = await UncommonRequestHelper.ProcessGetRequestAsync<IList<Domain.News>>(uriString, new UncommonRequestOptions { Authorized = true, Headers = headers, Timeout = 12000 });
                news = response.Result;
            }
            else
            {
                // An empty list rather than null lets callers loop over the result without a null
                // check in the no-endpoint case.
                news = new List<Domain.News>();
            }

            return news;
        }

        public Task<IList<Domain.News>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Domain.News> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }
    }
}

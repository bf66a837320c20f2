/*
 * Fetches the weather list from the CMS "Weather" API endpoint. It first checks that CMS endpoints
 * are available and returns an empty list when they are not. Otherwise it sends an authorized GET
 * request carrying the last sync date and the session language, with a 12-second timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Melrivan.Uncommon.Net;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class WeatherService : IWeatherService
    {
        public async Task<IList<Domain.Weather>> GetWeatherAsync()
        {
            //get the api endpoint to determine if it's available
            if (await CmsServiceInfo.Default.HasEndpointsAvailable())
            {
                // The invariant culture keeps the date format the same whatever locale the device
                // uses.
                var headers = new UncommonHttpHeaders();
                headers.TryAddWithoutValidation("LastCmsSyncDate",
                    SessionState.LastSyncDate.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The session language is sent as a tag, so nlNL becomes "nl-NL".
                headers.TryAddWithoutValidation("Accept-Language",
                    Language.GetLanguageTag(SessionState.LocalizedLanguageCode));

                var url = CmsServiceInfo.Default.GetApiEndpoint("Weather");

                var options = new UncommonRequestOptions
                {
                    Authorized = true,
                    Headers = headers,
                    Timeout = (int) TimeSpan.FromSeconds(12).TotalMilliseconds
                };

                var response = await UncommonRequestHelper.ProcessGetRequestAsync<IList<Domain.Weather>>(url, options);

                return response.Result;
            }
            else
            {
                // Callers get an empty list rather than null, so they can enumerate the result
                // without a null check.
                return new List<Domain.Weather>();
            }
        }

        public Task<IList<Domain.Weather>> GetEntitiesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<Domain.Weather> GetEntityAsync()
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Fetches the current Alert from the CMS with an authorized GET built the same way as the About
 * request, differing only in the endpoint name and result type. Without available endpoints it
 * skips the network and returns null; no state is kept between calls.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Globalization;
using System.Net.Http.Headers;

using Cirrious.CrossCore;

using Melrivan.Uncommon.Net;

using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
 
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
	/// <summary>
	/// The alert service.
	/// </summary>
	public class AlertService:IAlertService
	{
		/// <summary>
		/// Initializes a new instance of the
		/// Fentavio.WelviTo.Norvevex.Shared.Core.Services.AlertService class.
		/// </summary>
		public AlertService ()
		{
		}

		#region IAlertService implementation

		public async Task<Domain.Alert> GetAlertAsync ()
		{
			if (await CmsServiceInfo.Default.HasEndpointsAvailable ()) {
				
				var headers = new UncommonHttpHeaders ();
				headers.TryAddWithoutValidation ("LastCmsSyncDate", SessionState.LastSyncDate.ToString (CultureInfo.InvariantCulture));
				// The stored language code is turned into a language tag for the Accept-Language
				// header, so the server receives the session's language with the request.
				headers.TryAddWithoutValidation ("Accept-Language", Business.Language.GetLanguageTag (SessionState.LocalizedLanguageCode));

				string url = CmsServiceInfo.Default.GetApiEndpoint("Alert");

				// The response body is read as an Alert; the options mark the call as authorized
				// and pass 12000 as its timeout, and only the Result property is handed back.
				var result = await Melrivan.Uncommon.Net.UncommonRequestHelper.ProcessGetRequestAsync< Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Alert>(url, new UncommonRequestOptions
				{
					Authorized = true,
					Headers = headers,
					Timeout = 12000
				});

				return result.Result;
			}

			return null;
		}
		#endregion

		public Task<IList<Domain.Alert>> GetEntitiesAsync()
		{
			throw new System.NotImplementedException();
		}

		public Task<Domain.Alert> GetEntityAsync()
		{
			throw new System.NotImplementedException();
		}
	}
}

/*
 * Fetches the single About record from the CMS with an authorized HTTP GET, but only when
 * CmsServiceInfo.Default reports endpoints available; otherwise it returns null. The request
 * carries the session's last sync date and language as headers, and nothing is cached or kept
 * between calls.
 */
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using System.Net.Http.Headers;
using System.Globalization;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Melrivan.Uncommon.Net;
 
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
	/// <summary>
	/// The about service.
	/// </summary>
	public class AboutService:IAboutService
	{
		/// <summary>
		/// Initializes a new instance of the
		/// Fentavio.WelviTo.Norvevex.Shared.Core.Services.AboutService class.
		/// </summary>
		public AboutService ()
		{
		}
		
		#region IAboutService implementation

		public async Task<Domain.About> GetAboutAsync ()
		{
			// When no CMS endpoint is available, no request is made and callers get null, so they
			// must handle a missing About.
			if (await CmsServiceInfo.Default.HasEndpointsAvailable ()) {
				var headers = new UncommonHttpHeaders ();
				// Formatting with the invariant culture keeps the date text the same whatever
				// culture the device runs under.
				headers.TryAddWithoutValidation ("LastCmsSyncDate", SessionState.LastSyncDate.ToString (CultureInfo.InvariantCulture));
				headers.TryAddWithoutValidation ("Accept-Language", Business.Language.GetLanguageTag (SessionState.LocalizedLanguageCode));

				string url = CmsServiceInfo.Default.GetApiEndpoint("About");

				var result = await Melrivan.Uncommon.Net.UncommonRequestHelper.ProcessGetRequestAsync< Fentavio.WelviTo.Norvevex.Shared.Core.Domain.About>(url, new UncommonRequestOptions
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

		public Task<IList<Domain.About>> GetEntitiesAsync()
		{
			throw new System.NotImplementedException();
		}

		public Task<Domain.About> GetEntityAsync()
		{
			throw new System.NotImplementedException();
		}
	}
}

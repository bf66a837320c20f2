/*
 * Fetches the full list of Almanac entries from the CMS with an authorized GET that sends the
 * session's last sync date and language as headers. Unlike the About and Alert services, an
 * unavailable CMS yields an empty list rather than null, so callers can enumerate the result
 * without a null check in that case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;

using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using System.Net.Http.Headers;
using System.Globalization;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Melrivan.Uncommon.Net;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
 
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
	/// <summary>
	/// The almanac service.
	/// </summary>
	public class AlmanacService:IAlmanacService
	{
		/// <summary>
		/// Initializes a new instance of the
		/// Fentavio.WelviTo.Norvevex.Shared.Core.Services.AlmanacService class.
		/// </summary>
		public AlmanacService ()
		{
		}
		
		#region IAlmanacService implementation

		public async Task<System.Collections.Generic.IList<Domain.Almanac>> GetAlmanacsAsync ()
		{
			if (await CmsServiceInfo.Default.HasEndpointsAvailable ()) {
				
				var headers = new UncommonHttpHeaders ();
				headers.TryAddWithoutValidation ("LastCmsSyncDate", SessionState.LastSyncDate.ToString (CultureInfo.InvariantCulture));
				headers.TryAddWithoutValidation ("Accept-Language", Business.Language.GetLanguageTag (SessionState.LocalizedLanguageCode));


				// The "Almanac" name is resolved to a full URL by CmsServiceInfo.Default, the same
				// object that answered the availability check.
				string url = CmsServiceInfo.Default.GetApiEndpoint("Almanac");

				var result = await Melrivan.Uncommon.Net.UncommonRequestHelper.ProcessGetRequestAsync< System.Collections.Generic.IList<Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Almanac>>(url, new UncommonRequestOptions
					{
						Authorized = true,
						Headers = headers,
						Timeout = 12000
					});

				return result.Result;

			}
			// Reached only when no endpoint is available; a new empty list is built on each call,
			// so callers may add to it without touching shared data.
			return new List<Domain.Almanac>();
		}
		#endregion

		public Task<IList<Domain.Almanac>> GetEntitiesAsync()
		{
			throw new System.NotImplementedException();
		}

		public Task<Domain.Almanac> GetEntityAsync()
		{
			throw new System.NotImplementedException();
		}
	}
}

/*
 * Implements the NorvevexDay service interface with a parameterless constructor and no fields, so
 * instances share no state; unlike the about, alert and almanac services, it sends no request to
 * the content endpoints and adds no sync-date or language headers.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;

using Cirrious.CrossCore;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using System.Net.Http.Headers;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Melrivan.Uncommon.Net;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
 
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
	/// <summary>
	/// The norvevex day service.
	/// </summary>
	public class NorvevexDayService:INorvevexDayService
	{
		/// <summary>
		/// Initializes a new instance of the
		/// Fentavio.WelviTo.Norvevex.Shared.Core.Services.NorvevexDayService class.
		/// </summary>
		public NorvevexDayService ()
		{
		}

		public Task<IList<Domain.NorvevexDay>> GetEntitiesAsync()
		{
			throw new System.NotImplementedException();
		}

		public Task<Domain.NorvevexDay> GetEntityAsync()
		{
			throw new System.NotImplementedException();
		}
	}
}

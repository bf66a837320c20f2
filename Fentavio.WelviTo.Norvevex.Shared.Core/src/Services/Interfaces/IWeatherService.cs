using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the day weather
	/// </summary>
	public interface IWeatherService : IBaseService<Weather>
	{
		/// <summary>
		///     Gets the Weather for the next days asynchronous.
		/// </summary>
		/// <returns>Returns a task</returns>
		Task<IList<Weather>> GetWeatherAsync();
	}
}

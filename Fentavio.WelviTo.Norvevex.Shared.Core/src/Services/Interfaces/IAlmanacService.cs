using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the almanac information
	/// </summary>
	public interface IAlmanacService : IBaseService<Almanac>
	{
		/// <summary>
		///     Gets the almanac for the next days asynchronous.
		/// </summary>
		/// <returns>Returns a task</returns>
		Task<IList<Almanac>> GetAlmanacsAsync();
	}
}

using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the news items
	/// </summary>
	public interface INewsService : IBaseService<News>
	{
		/// <summary>
		///     Gets the day News asynchronous.
		/// </summary>
		/// <returns>Returns a task</returns>
		Task<IList<News>> GetNewsAsync();
	}
}

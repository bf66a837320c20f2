using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the about information
	/// </summary>
	public interface IAboutService : IBaseService<About>
	{
		/// <summary>
		///     Gets the about information asynchronous.
		/// </summary>
		/// <returns>Returns a task</returns>
		Task<About> GetAboutAsync();
	}
}

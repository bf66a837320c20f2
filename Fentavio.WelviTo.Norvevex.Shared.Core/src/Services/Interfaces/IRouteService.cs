using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the day route
	/// </summary>
	public interface IRouteService : IBaseService<Route>
	{
		/// <summary>
		/// The method name has no Async suffix even though it returns a Task.
		/// </summary>
		Task<RouteReponse> GetCurrentAppRoutes();
	}
}

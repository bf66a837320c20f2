using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for getting the day alert
	/// </summary>
	public interface IAlertService : IBaseService<Alert>
	{
		/// <summary>
		///     Gets the Alert asynchronous.
		/// </summary>
		/// <returns>Returns a task</returns>
		Task<Alert> GetAlertAsync();
	}
}

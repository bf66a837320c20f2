using System.Threading.Tasks;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Interface for calling extra functions on the interface from the Mobile implementation
	/// </summary>
	public interface INorvevexSyncService
	{
		/// <summary>
		/// Processes the sync.
		/// </summary>
		Task ProcessSync();

        /// <summary>
        /// Processes friends sync when notification is received
        /// </summary>
        /// <returns>Returns task with boolean. True if sync succeeded, false if sync failed</returns>
	    Task<bool> ProcessPartialSync();
	}
}

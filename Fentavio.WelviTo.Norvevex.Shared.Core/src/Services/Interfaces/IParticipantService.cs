using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	/// <summary>
	///     Participant service interface, which holds functions to interact with the Participant persistence.
	/// </summary>
	public interface IParticipantService : IBaseService<Participant>
	{
		/// <summary>
		/// These members mirror IFriendService one for one, so a change to one contract usually
		/// needs the same change in the other.
		/// </summary>
		Task<Participant> GetCurrentParticipantAsync();

		/// <param name="friendWalkNumber">
		///     Type: <see cref="string" />
		///     The friend walk number.
		/// </param>
		Task<Friend> GetFriendByWalkNumberAsync(string friendWalkNumber);

		/// <param name="friendMobileNumber">
		///     Type: <see cref="string" />
		///     The friend mobile number.
		/// </param>
		Task<Friend> GetFriendByMobileNumberAsync(string friendMobileNumber);

		/// <param name="friendId">
		///     Type: <see cref="int" />
		///     The friend id.
		/// </param>
		Task<bool> RemoveFriendAsync(int friendId);

        /// <summary>
        /// Get the friends by a list of friend IDs, used for synchronisation after notification
        /// </summary>
        /// <param name="friendIds">
        /// Type:<see cref="IList{T}"/> where T is <see cref="int"/>
        /// </param>
        /// <returns>Returns <see cref="IList{T}"/> where T is <see cref="Friend"/> </returns>
        Task<IList<Friend>> GetFriendsAsync(IList<int> friendIds);
    }
}

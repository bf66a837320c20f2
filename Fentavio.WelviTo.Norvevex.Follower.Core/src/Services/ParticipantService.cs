/*
 * Hands friend lookups and friend removal to static NorvevexSocket calls, awaiting each with
 * ConfigureAwait(false) so it does not resume on the caller's context. The class holds no state,
 * so its methods can be called in any order. The participant-level members,
 * GetCurrentParticipantAsync and both IBaseService methods, throw NotImplementedException instead
 * of returning data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Services
{
    public class ParticipantService : IParticipantService, IBaseService<Participant>
    {
        /// <summary>
        /// Because this method is async and never awaits, the NotImplementedException is stored in
        /// the returned task and only surfaces when the caller awaits it, not at call time.
        /// </summary>
        public async Task<Participant> GetCurrentParticipantAsync()
        {
            throw new NotImplementedException("This method should not be called in the followerapp");
        }

        public async Task<Friend> GetFriendByWalkNumberAsync(string friendWalkNumber)
        {
            try
            {
                // Exceptions from the socket call are rethrown unchanged, so callers see
                // NorvevexException or the original exception type with its stack intact.
                return await NorvevexSocket.GetFriendByWalkNumber(friendWalkNumber).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Works like the walk-number lookup, but passes a mobile number string to the socket and
        /// rethrows in the same way.
        /// </summary>
        public async Task<Friend> GetFriendByMobileNumberAsync(string friendMobileNumber)
        {
            try
            {
                return await NorvevexSocket.GetFriendByMobileNumber(friendMobileNumber).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the socket's boolean outcome for removing the friend with this id, with the same
        /// rethrow handling.
        /// </summary>
        public async Task<bool> RemoveFriendAsync(int friendId)
        {
            try
            {
                return await NorvevexSocket.RemoveFriend(friendId).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A single catch-all rethrow gives the same visible behaviour as the two-catch methods
        /// above.
        /// </summary>
        public async Task<IList<Friend>> GetFriendsAsync(IList<int> friendIds)
        {
            try
            {
                return await NorvevexSocket.GetFriends(friendIds).ConfigureAwait(false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike GetCurrentParticipantAsync, this method is not async, so the exception is thrown
        /// at once when the method is called rather than when a task is awaited.
        /// </summary>
        public Task<IList<Participant>> GetEntitiesAsync()
        {
            throw new NotImplementedException();
        }

        public Task<Participant> GetEntityAsync()
        {
            throw new NotImplementedException();
        }
    }
}

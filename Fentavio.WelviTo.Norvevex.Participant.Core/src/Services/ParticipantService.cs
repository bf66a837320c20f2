/*
 * Each implemented member of ParticipantService makes one NorvevexSocket call, awaits it with
 * ConfigureAwait(false) and returns its result unchanged. Exceptions from the socket are rethrown
 * as they are, so callers handle NorvevexException and other failures themselves. The only shared
 * state it reads is ParticipantSessionState.Instance, which supplies the current participant id.
 * The two IBaseService members are placeholders that throw NotImplementedException.
 */
namespace Fentavio.WelviTo.Norvevex.Participant.Core.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Cirrious.CrossCore;
    using Shared.Core.Domain;
    using Shared.Core.Services.Interfaces;
    using Business;
    using Shared.Core;
    using Fma.Mvx.Services.Interfaces;
    /// <summary>
    /// Thin async wrapper over NorvevexSocket for the current participant and friend lookups.
    /// </summary>
    public class ParticipantService : IParticipantService, IBaseService<Shared.Core.Domain.Participant>
    {

        public ParticipantService()
        {
        }


        public async Task<Shared.Core.Domain.Participant> GetCurrentParticipantAsync()
        {
            Shared.Core.Domain.Participant participant;

            // Both catch clauses rethrow unchanged, so NorvevexException and every other exception
            // reach the caller with their original stack.
            try
            {
                // The id is read from the session singleton at the moment of the call, so the
                // result follows whichever participant is registered then. Because of
                // ConfigureAwait(false), the rest of this method may run off the caller's
                // synchronization context, but the caller's own await is not affected.
                participant = await NorvevexSocket.GetParticipant(ParticipantSessionState.Instance.RegisteredParticipantId).ConfigureAwait(false);
            }


            catch (NorvevexException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }


            return participant;
        }




        public async Task<Shared.Core.Domain.Friend> GetFriendByWalkNumberAsync(string friendWalkNumber)
        {
            Shared.Core.Domain.Friend friend;

            try
            {
                // The walk number is passed on without any check, so NorvevexSocket alone decides
                // what happens with null or empty input.
                friend = await NorvevexSocket.GetFriendByWalkNumber(friendWalkNumber).ConfigureAwait(false);
            }


            catch (NorvevexException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }

            return friend;
        }

        public async Task<Shared.Core.Domain.Friend> GetFriendByMobileNumberAsync(string friendMobileNumber)
        {
            Shared.Core.Domain.Friend friend;

            try
            {
                // As with the walk number, the mobile number is not checked or normalised here
                // before the lookup.
                friend = await NorvevexSocket.GetFriendByMobileNumber(friendMobileNumber).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }

            return friend;

        }



        /// <summary>
        /// Returns whatever NorvevexSocket reports for the removal.
        /// </summary>
        public async Task<bool> RemoveFriendAsync(int friendId)
        {
            bool HasDeletedFriend;

            try
            {
                HasDeletedFriend = await NorvevexSocket.RemoveFriend(friendId).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }

            return HasDeletedFriend;
        }


        /// <summary>
        /// The id list is passed through as is, so empty or duplicate ids are handled by NorvevexSocket
        /// alone.
        /// </summary>
        public async Task<IList<Shared.Core.Domain.Friend>> GetFriendsAsync(IList<int> friendIds)
        {
            // The null start value is only returned if GetFriends itself returns null, because
            // every failure leaves through one of the throw clauses below.
            IList<Shared.Core.Domain.Friend> friends = null;

            try
            {
                friends = await NorvevexSocket.GetFriends(friendIds).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }

            return friends;
        }

        #region "NotImplemented"
        /// <summary>
        /// Since this method is not async, the exception is thrown as soon as it is called instead
        /// of being stored in a faulted task.
        /// </summary>
        public Task<IList<Shared.Core.Domain.Participant>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Shared.Core.Domain.Participant> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }

        #endregion

    }
}

/*
 * Implements IFriendService for reading, looking up and removing Friend entries and for fetching
 * the current Participant. Every member throws NotImplementedException directly. None is declared
 * async, so the exception is raised at the call itself rather than stored in a returned task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services
{
    public class FriendService : IFriendService
    {
        public Task<IList<Friend>> GetEntitiesAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Friend> GetEntityAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Participant> GetCurrentParticipantAsync()
        {
            throw new System.NotImplementedException();
        }

        public Task<Friend> GetFriendByWalkNumberAsync(string friendWalkNumber)
        {
            throw new System.NotImplementedException();
        }

        public Task<Friend> GetFriendByMobileNumberAsync(string friendMobileNumber)
        {
            throw new System.NotImplementedException();
        }

        public Task<bool> RemoveFriendAsync(int friendId)
        {
            throw new System.NotImplementedException();
        }

        public Task<IList<Friend>> GetFriendsAsync(IList<int> friendIds)
        {
            throw new System.NotImplementedException();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Net;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Cirrious.CrossCore;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Business
{
    /// <summary>
    /// The follower's connection to the hub. It registers no participant of its own: it follows
    /// the stored friends, and every walker update the hub pushes is handled as a friend update.
    /// </summary>
    public static class NorvevexSocket
    {
        private static SocketHub _socketHub;
        private static bool _initializing;

        /// <summary>
        /// This Task needs to completed before any other method in this object is called
        /// </summary>
        public static Task InitTask { get; set; }

        /// <summary>
        /// Forces a new connection.
        /// </summary>
        public static void Reinit()
        {
            _initializing = true;
            _socketHub = null;
            InitTask = Init();
        }

        /// <summary>
        /// Starts a connection when there is none or the last one dropped; otherwise the existing
        /// InitTask stays.
        /// </summary>
        public static void SetInitTask()
        {
            if (!_initializing && (_socketHub == null || _socketHub.ShouldInit()))
            {
                _initializing = true;
                _socketHub?.Stop();
                InitTask = Init();
            }
        }

        private static async Task Init()
        {
            _initializing = true;
            try
            {
                _socketHub = new SocketHub(0);
                _socketHub.ParticipantUpdateReceivedAsyncCallback = participant =>
                    Friend.FriendUpdated(Mvx.Resolve<IObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Domain.Friend>>().Map(participant)).ConfigureAwait(false);
                await _socketHub.Init().ConfigureAwait(false);

                var friendIds = Friend.GetAll().Select(x => x.DomainEntity.Id).ToList();
                if (_socketHub.IsInitialized() && friendIds.Any())
                {
                    await _socketHub.SendRegisterFriendsOnHub(friendIds).ConfigureAwait(false);
                }
            }
            finally
            {
                _initializing = false;
            }
        }

        public static bool IsInitialized()
        {
            return _socketHub != null && _socketHub.IsInitialized();
        }

        public static async Task<Shared.Core.Domain.Friend> GetFriendByWalkNumber(string friendWalkNumber)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFriendByWalkNumber(friendWalkNumber).ConfigureAwait(false);
        }

        public static async Task<Shared.Core.Domain.Friend> GetFriendByMobileNumber(string friendMobileNumber)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFriendByMobileNumber(friendMobileNumber).ConfigureAwait(false);
        }

        public static async Task<bool> RemoveFriend(int friendId)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.RemoveFriend(friendId).ConfigureAwait(false);
        }

        public static async Task<IList<Shared.Core.Domain.Friend>> GetFriends(IList<int> friendIds)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFollowingFriends(friendIds).ConfigureAwait(false);
        }
    }
}

/*
 * Keeps a keyed store of friend entries, keyed by the friend id as text, in step with a
 * participant service and local persistence, and announces changes through the messenger. Socket
 * lookups, removals and the batch refresh all run Save, then persist the store, then publish to
 * subscribers. Save stamps the update time and stores only friends that allow being followed. When
 * the stored friend's last location fix is more than nine minutes old, Save asks LocalImprove for
 * an improved copy and stores that copy in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Business
{
    public class Friend : BaseListBusiness<Friend, Domain.Friend, IFriendService>
    {
        /// <summary>
        /// Read by UpdateSelectedFriend to pick which stored friend to publish; it is 0 until
        /// something sets it.
        /// </summary>
        public static int SelectedFriendId { get; set; }

        /// <summary>
        /// Publish the stored friends, or reload them from local storage when none are stored
        /// </summary>
        public static async Task GetAllAsync()
        {
            if (Storage.GetAllObjects().Any())
            {
                Messenger.Publish(new MessageBase<IList<Friend>>(Storage, Storage.GetAllObjects()));
            }
            else
            {
                await RefreshFromStorageAsync().ConfigureAwait(false);
            }
        }

        public static async Task FriendUpdated(Domain.Friend friend)
        {
            Save(friend);
            await PersistLocalAsync();
            // If the friend does not allow being followed, Save does not store it, so this
            // publishes whatever was already stored under that id.
            Messenger.Publish(new MessageBase<Friend>(Storage[friend.Id.ToString()], Storage[friend.Id.ToString()]));
        }

        public static async Task<Domain.Friend> GetFriendByWalkNumberFromSocket(string friendWalkNumber)
        {
            // The service's entity is returned even when Save declines to store it because it is
            // not followable.
            var friend = await Mvx.Resolve<IParticipantService>().GetFriendByWalkNumberAsync(friendWalkNumber).ConfigureAwait(false);
            Save(friend);
            await PersistLocalAsync().ConfigureAwait(false);
            PublishToSubscribers();
            return friend;
        }

        public static async Task<Domain.Friend> GetFriendByMobileNumberFromSocket(string friendMobileNumber)
        {
            var friend = await Mvx.Resolve<IParticipantService>().GetFriendByMobileNumberAsync(friendMobileNumber).ConfigureAwait(false);
            Save(friend);
            await PersistLocalAsync().ConfigureAwait(false);
            PublishToSubscribers();
            return friend;
        }

        public static async Task RemoveFriend(int friendId)
        {
            await Mvx.Resolve<IParticipantService>().RemoveFriendAsync(friendId).ConfigureAwait(false);
            // The local entry is removed only after the remote removal completes, so an exception
            // from the service leaves storage unchanged.
            Remove(Storage[friendId.ToString()].DomainEntity);
            await PersistLocalAsync().ConfigureAwait(false);
            PublishToSubscribers();
        }

        public static async Task UpdateFriendsFromSocket()
        {
            // Every exception is swallowed, so callers cannot tell a failed refresh from a
            // successful one. A failure partway through the loop leaves earlier saves in memory
            // but not persisted.
            try
            {
                var friendIds = Storage.GetAllObjects().Select(x => x.DomainEntity.Id).ToList();

                // An empty store means no service call is made.
                if (friendIds.Any())
                {
                    var friends =
                        await
                            Mvx.Resolve<IParticipantService>().GetFriendsAsync(friendIds).ConfigureAwait(false);

                    // A null or empty reply leaves the store untouched and publishes nothing.
                    if (friends != null && friends.Any())
                    {
                        foreach (var friend in friends)
                        {
                            Save(friend);
                        }
                        await PersistLocalAsync().ConfigureAwait(false);
                        PublishToSubscribers();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        public static void Save(Domain.Friend friend)
        {
            // The timestamp is set on the caller's object even when the friend ends up not being
            // stored.
            friend.LastUpdated = DateTime.UtcNow;
            if (friend.AllowBeingFollowed)
            {
                // The plain entity is stored first, so it remains in the store when improvement
                // fails or is not attempted.
                Storage[friend.Id.ToString()] = new Friend {DomainEntity = friend};
                if (friend.LastParticipantLocation != null)
                {
                    // A fix 10 minutes old gives 10 > 9, so improvement is tried; a fix exactly 9
                    // minutes old is left alone.
                    if ((DateTime.UtcNow - friend.LastParticipantLocation.Timestamp).TotalMinutes > 9)
                    {
                        var newFriend = friend;
                        var success = LocalImprove.ImproveFriend(ref newFriend);
                        if (success)
                        {
                            Storage[friend.Id.ToString()] = new Friend { DomainEntity = newFriend };
                        }
                    }
                }

            }
            else
            {
                // For a non-followable friend the incoming entity is discarded. Only the entry
                // already stored may be improved, and its own timestamp is not refreshed.
                var tempFriend = Storage[friend.Id.ToString()];
                if (tempFriend != null)
                {
                    if (tempFriend.DomainEntity.LastParticipantLocation != null)
                    {
                        if ((DateTime.UtcNow - tempFriend.DomainEntity.LastParticipantLocation.Timestamp).TotalMinutes > 9)
                        {
                            var newFriend = tempFriend.DomainEntity;
                            var success = LocalImprove.ImproveFriend(ref newFriend);
                            if (success)
                            {
                                Storage[tempFriend.DomainEntity.Id.ToString()] = new Friend { DomainEntity = newFriend };
                            }
                        }
                    }
                }
            }
        }

        public static void UpdateSelectedFriend()
        {
            // FirstOrDefault yields a null payload when no stored friend has the selected id.
            Messenger.Publish(new MessageBase<Friend>(Storage,
                Storage.GetAllObjects()
                    .FirstOrDefault(x => x.DomainEntity.Id == SelectedFriendId)));
        }

        public static void PublishFollowedFriend(int followedFriendId)
        {
            Messenger.Publish(new MessageBase<Friend>(Storage,
                Storage.GetAllObjects()
                    .FirstOrDefault(x => x.DomainEntity.Id == followedFriendId)));
        }

        public static async Task ImproveMattiesLocally()
        {
            // Awaited first so that an empty store is reloaded from local storage before the loop
            // reads it.
            await GetAllAsync();

            // Unlike Save, this improves every followable friend regardless of fix age, and hands
            // the result to the socket client, which stores it as a friend update.
            foreach (var matty in GetAll().Where(x => x.DomainEntity.AllowBeingFollowed))
            {
                // The try sits inside the loop, so one friend's failure does not stop the rest
                // from being improved.
                try
                {
                    var newDomainfriend = matty.DomainEntity;
                    var success = LocalImprove.ImproveFriend(ref newDomainfriend);
                    if (success)
                    {
                        DataProvider.SocketClient.PublishFriendUpdateRequest(newDomainfriend);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

using Fentavio.WelviTo.Norvevex.Shared.Core.Net;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    /// <summary>
    /// Business object for operations that create a new socket connection.
    /// </summary>
    public static class NorvevexSocket
    {
        private static SocketHub _socketHub;
        private static LocationRequest _locationRequest;
        private static MvxSubscriptionToken _allFriendsToken;
        private static IList<int> _allFriendIds;

        private static Timer _timer;
        private static bool _initializing;

        static NorvevexSocket()
        {
            if (_timer == null)
            {
                // For example, 10 seconds gives 10000 milliseconds for both the due time and the
                // period.
                var intervalMilliseconds = (int)TimeSpan.FromSeconds(10).TotalMilliseconds;
                // Every 10 seconds, after a first delay of 10 seconds, this restarts a hub that
                // reports it needs initializing. It is skipped while no hub exists yet or an Init
                // is already running.
                _timer = new Timer(state =>
                {
                    if (_socketHub != null && _socketHub.ShouldInit() && !_initializing)
                    {
                        // The old connection is stopped before Init replaces _socketHub with a new
                        // instance.
                        _socketHub.Stop();
                        InitTask = Init();
                    }
                }, null, intervalMilliseconds, intervalMilliseconds, false);
            }
        }


        /// <summary>
        /// This Task needs to completed before any other method in this object is called
        /// </summary>
        public static Task InitTask { get; set; }

        /// <summary>
        /// Method that forces the initialization of the SocketHub.
        /// </summary>
        public static void Reinit()
        {
            // The flag is set before _socketHub is cleared. This keeps the timer and SetInitTask
            // from starting a second Init in between.
            _initializing = true;
            _socketHub = null;
            try
            {
                if (_allFriendsToken != null)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(_allFriendsToken);
                }
            }
            catch (Exception)
            {
                //this might raise an exception in some cases, but guerantees the unsubscription . Catch this exception to avoid a crash
            }
            // The next call to SetInitTask sees _initializing set and reuses this task instead of
            // starting another.
            InitTask = Init();
        }

        /// <summary>
        /// This method can/must be called from the MainViewModel Init() to sure the SocketHub is initialized as soon as possible
        /// </summary>
        public static void SetInitTask()
        {
            // The first call creates the hub. Later calls only restart it when it reports it needs
            // initializing. In every other case, the existing InitTask is left as it is and
            // awaited by the caller.
            if (!_initializing && _socketHub == null)
            {
                // The flag is set here, and again inside Init, so that a timer tick in between
                // does not start a parallel Init.
                _initializing = true;
                InitTask = Init();
            }
            else if (_socketHub != null && _socketHub.ShouldInit() && !_initializing)
            {
                _initializing = true;
                _socketHub.Stop();
                InitTask = Init();
            }
        }

        /// <summary>
        /// Initializes the SocketHub if not already active.
        /// </summary>
        private static async Task Init()
        {
            // The new hub is assigned before its Init completes, so IsInitialized can report false
            // while a connection is being set up.
            _initializing = true;
            _socketHub = new SocketHub(ParticipantSessionState.Instance.RegisteredParticipantId);
            // The callback is attached before the connection starts, so updates pushed during Init
            // are not lost.
            _socketHub.ParticipantUpdateReceivedAsyncCallback = ParticipantUpdateReceivedAsyncCallback;
            try
            {
                // Any earlier friends subscription is dropped so a reconnect does not add a second
                // handler.
                if (_allFriendsToken != null)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(_allFriendsToken);
                }
            }
            catch (Exception)
            {
                //this might raise an exception in some cases, but guerantees the unsubscription . Catch this exception to avoid a crash
            }
            // The handler fires once and then unsubscribes itself. If the hub is ready and no init
            // is running, the friend ids go straight to the server; otherwise they are parked in
            // _allFriendIds for Init to send once the participant is registered.
            _allFriendsToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(async message =>
                    {
                        if (_socketHub.IsInitialized() && !_initializing)
                        {
                            await _socketHub.SendRegisterFriendsOnHub(message.Object.Select(x => x.DomainEntity.Id).ToList()).ConfigureAwait(false);
                        }
                        else
                        {
                            _allFriendIds = message.Object.Select(x => x.DomainEntity.Id).ToList();
                        }
                        Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(_allFriendsToken);
                    });
            await _socketHub.Init().ConfigureAwait(false);
            if (_socketHub.IsInitialized())
            {
                // The participant must be registered before the friends, so friend registration
                // waits for this call to finish.
                await _socketHub.SendRegisterParticipantOnHub(ParticipantSessionState.Instance.RegisteredParticipantId).ConfigureAwait(false);
                // Ids are only sent once. Clearing the list after sending stops a later reconnect
                // from registering the same friends twice.
                if (_allFriendIds != null && _allFriendIds.Any())
                {
                    await _socketHub.SendRegisterFriendsOnHub(_allFriendIds).ConfigureAwait(false);
                    _allFriendIds = null;
                }
            }
            // This is only reached when Init runs to the end. If an await above throws, the flag
            // stays set, and both the timer and SetInitTask will skip starting a new Init.
            _initializing = false;
        }


        /// <summary>
        /// Returns true if the SocketHub is initialized, false otherwise.
        /// </summary>
        public static bool IsInitialized()
        {
            // This is false both before the first Init and while Reinit has cleared the hub.
            return _socketHub != null && _socketHub.IsInitialized();
        }

        /// <summary>
        /// Stops the WebSocket connection.
        /// </summary>
        public static void Stop()
        {
            // This needs an existing hub. Call SetInitTask or Reinit first.
            _socketHub.Stop();
            try
            {
                if (_allFriendsToken != null)
                {
                    Mvx.Resolve<IMvxMessenger>().Unsubscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(_allFriendsToken);
                }
            }
            catch (Exception)
            {
                //this might raise an exception in some cases, but guerantees the unsubscription . Catch this exception to avoid a crash
            }
        }

        private static void ParticipantUpdateReceivedAsyncCallback(Shared.Core.Domain.Participant participant)
        {
            // An update about the registered participant goes to Participant. Any other
            // participant is treated as a friend and mapped before it is forwarded.
            if (ParticipantSessionState.Instance.RegisteredParticipantId == participant.Id)
            {
                // The returned task is not awaited, so the socket callback returns without waiting
                // for the update to be handled.
                Participant.ParticipantUpdated(participant).ConfigureAwait(false);
            }
            else
            {
                var friend = Mvx.Resolve<IObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Domain.Friend>>().Map(participant);
                Shared.Core.Business.Friend.FriendUpdated(friend).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Requests an update of the given type for this Participant.
        /// </summary>
        public static async void LocationRequest(LocationRequest locationRequest)
        {
            // When the hub is missing or not initialized, the request is dropped without being
            // sent or stored.
            if (IsInitialized())
            {
                if (!await _socketHub.SendLocation(locationRequest).ConfigureAwait(false))
                {
                    // sent request was unsuccessful. If sending the request only failed because the locationRequetsType is
                    // outdated, then this location request will be recieved through the SocketHub when it reinits itself
                    _locationRequest = locationRequest;
                }
            }
        }

        /// <summary>
        /// Resigns a participant
        /// </summary>
        /// <param name="participantId">The participant's Id</param>
        /// <returns></returns>
        public static async Task<bool> Resign(int participantId)
        {
            // Every request method first makes sure an Init has been started or reused, then
            // awaits it, so _socketHub is set when it is used.
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.Resign(participantId).ConfigureAwait(false);
        }

        /// <summary>
        /// Called when the App starts from the smartphone
        /// </summary>
        /// <param name="participantId">The participant id</param>
        /// <param name="lat">latitude</param>
        /// <param name="lng">longitude</param>
        /// <returns></returns>
        public static async Task<bool> AppStart(int participantId, double lat, double lng)
        {
            try
            {
                // Unlike the other requests, this does not call SetInitTask. The hub must already
                // exist.
                return await _socketHub.AppStart(participantId, lat, lng).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                // NorvevexException passes through to the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// Saves general participant info.
        /// </summary>
        /// <param name="participantId">Participant's Id</param>
        /// <param name="nickName">Participant's nickname</param>
        /// <param name="avatar">Participant's avatar</param>
        /// <param name="allowBeginFollowed">
        /// True when a presence request from the end of the follower can put this Participant in following mode.
        /// False when a confirmation request from the end of this participant is required.
        /// </param>
        /// <returns></returns>
        public static async Task<bool> SaveParticipantInfo(int participantId, string nickName, EAvatar avatar, bool allowBeginFollowed)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.SaveParticipantInfo(participantId, nickName, avatar, allowBeginFollowed).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves the Blister status of the participant
        /// </summary>
        /// <param name="participantId">Participant's Id</param>
        /// <param name="blisterStatus">Participant's Blister status</param>
        /// <returns>True if save was successful, false otherwise.</returns>
        public static async Task<bool> SaveBlisterStatus(int participantId, EBlisterStatus blisterStatus)
        {
            try
            {
                SetInitTask();
                await InitTask.ConfigureAwait(false);
                return await _socketHub.SaveBlisterStatus(participantId, blisterStatus).ConfigureAwait(false);
            }
            catch (NorvevexException)
            {
                // A failed save reports false instead of throwing. Only NorvevexException is caught;
                // other exceptions still reach the caller.
                return false;
            }
        }

        /// <summary>
        /// Returns a participant
        /// </summary>
        /// <param name="participantId">The participants Id</param>
        /// <returns>The participant identified by participantId</returns>
        public static async Task<Shared.Core.Domain.Participant> GetParticipant(int participantId)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetParticipant(participantId).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the Friend object that belongs to the given walk number of a Friend
        /// </summary>
        /// <param name="friendWalkNumber">The WalkNumber of the Friend</param>
        /// <returns>The Friend of null if no Friend was found matching the given WalNumber</returns>
        public static async Task<Shared.Core.Domain.Friend> GetFriendByWalkNumber(string friendWalkNumber)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFriendByWalkNumber(friendWalkNumber).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the Friend object that belongs to the matching mobile number given
        /// </summary>
        /// <param name="friendMobileNumber">The mobile number of the friend to search for</param>
        /// <returns>The Friend of the mobile number or null if a Friend for the given mobile number does not exist</returns>
        public static async Task<Shared.Core.Domain.Friend> GetFriendByMobileNumber(string friendMobileNumber)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFriendByMobileNumber(friendMobileNumber).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes a Friend from both the follower end and the end of this Friend.
        /// </summary>
        /// <param name="friendId">The Id of the Friend to end the relationship with.</param>
        /// <returns></returns>
        public static async Task<bool> RemoveFriend(int friendId)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.RemoveFriend(friendId).ConfigureAwait(false);
        }

        /// <summary>
        /// Asynchro ously requests the Friend objects from within the given list of Ids that are being followed by the Participant.
        /// </summary>
        /// <param name="friendIds">The list of Ids of which to select the Friends that the participant is following.</param>
        /// <returns>A list of Friend objects containing the Friends from the given List of Ids that the Participant is following.</returns>
        public static async Task<IList<Shared.Core.Domain.Friend>> GetFriends(IList<int> friendIds)
        {
            SetInitTask();
            await InitTask.ConfigureAwait(false);
            return await _socketHub.GetFollowingFriends(friendIds).ConfigureAwait(false);
        }
    }
}

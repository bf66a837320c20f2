/*
 * Wraps one SignalR hub connection for a single participant and exposes the hub's server methods
 * as async calls. Init builds the connection, adds an authorization header made from the
 * participant id and device id, routes the server's ParticipantUpdated push to a settable
 * callback, and starts it. Every other call goes through the shared _proxy, so Init must have
 * succeeded first; with a null proxy the call fails inside its try block and takes the generic
 * catch path. Stop and a failed Init null both fields, so the next Init rebuilds from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.MvvmCross.Plugins.DeviceInfo;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Microsoft.AspNet.SignalR.Client;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Newtonsoft.Json;
using System.Text;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Net
{
    public class SocketHub
    {
        /// <summary>
        /// Set together by Init and cleared together by Stop or a failed Init, so the two are
        /// either both null or both set.
        /// </summary>
        private HubConnection _connection;
        private IHubProxy _proxy;
        /// <summary>
        /// Used only in the authorization header; the hub methods below take their own participant
        /// id arguments.
        /// </summary>
        private readonly int _participantId;

        /// <summary>
        /// The participant id goes into the authorization header, with the device id.
        /// </summary>
        public SocketHub(int participantId)
        {
            _participantId = participantId;
        }

        public Action<Shared.Core.Domain.Participant> ParticipantUpdateReceivedAsyncCallback { get; set; }
        private void InvokeParticipantUpdateReceivedAsyncCallback(Shared.Core.Domain.Participant participant)
        {
            // Copying to a local means a callback cleared between the null check and the call
            // cannot cause a null invocation.
            var handler = ParticipantUpdateReceivedAsyncCallback;
            if (null != handler)
                handler(participant);
        }

        /// <summary>
        /// Connecting and Reconnecting states count as not initialized here.
        /// </summary>
        public bool IsInitialized()
        {
            return (null != _connection && _connection.State == ConnectionState.Connected);
        }

        public bool ShouldInit()
        {
            // Returns false while Connecting or Reconnecting, so both this and IsInitialized can
            // be false at once; callers gating on this will not start a second connection while
            // one is coming up.
            return (null == _connection || _connection.State == ConnectionState.Disconnected);
        }

        public async Task<bool> Init()
        {
			// A leftover disconnected connection is stopped and discarded so the block below
			// builds a fresh one; errors from Stop are ignored because the object is dropped
			// either way.
			if (null != _connection && _connection.State == ConnectionState.Disconnected)
			{
				try
				{
					_connection.Stop();
				}
				catch (Exception)
				{	
				}
				_connection = null;
				_proxy = null;
			}
			// An existing connection in any state other than Disconnected skips setup and falls
			// through to the final return true.
			if (null == _connection)
            {
                try
                {
                    _connection = new HubConnection(Shared.Core.Utils.NorvevexConstants.HubUrl);
                    // Fifteen seconds for the transport to connect before the attempt fails.
                    _connection.TransportConnectTimeout = new TimeSpan(0,0,0,15);
					// With Objects reference handling the serializer writes and resolves $id/$ref
					// markers, so payloads from the hub must use the same scheme.
					_connection.JsonSerializer = new JsonSerializer()
					{
						PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.Objects
					};

                    _connection.Error +=
                        ex => Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub._connection.Error += ex =>", ex.Message + " " + ex.StackTrace);

                    // The header has to be on the connection before Start, because it is sent with
                    // the connect requests.
                    SetRequestAuthorized();
                    
                    _proxy = _connection.CreateHubProxy("SerenityHub");
					// Hub proxies and their handlers must be set up before Start; pushed
					// Participant objects go to the callback property via the null-safe invoker.
					_proxy.On<Shared.Core.Domain.Participant>("ParticipantUpdated", InvokeParticipantUpdateReceivedAsyncCallback);

                    await _connection.Start().ConfigureAwait(false);

                    return true;
                }
                catch (Exception ex)
                {
                    Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.Init", ex.Message + " " + ex.StackTrace);
		            // On failure the partly built connection is stopped and both fields are
		            // cleared, so ShouldInit reports true and a later Init retries cleanly.
		            if (null != _connection)
		            {
						try
						{
							_connection.Stop();
						}
						catch (Exception)
						{	
						}
					}
                    _connection = null;
                    _proxy = null;
                    return false;
                }
            }
            return true;
        }
        
        private void SetRequestAuthorized()
        {
            var deviceId = Mvx.Resolve<IDeviceInfoService>().DeviceId;
            // Example: participant 42 with device id "abc" gives "42:abc", whose UTF-8 bytes
            // encode to Base64 "NDI6YWJj", sent as "bearer NDI6YWJj".
            var auth = String.Format("{0}:{1}", _participantId, deviceId);
            var authBytes = System.Text.Encoding.UTF8.GetBytes(auth);
            var authEncoded = Convert.ToBase64String(authBytes);
            _connection.Headers.Add("Authorization", string.Format("bearer {0}", authEncoded));
        }

        /// <summary>
        /// Any exception from stopping, including when no connection exists, is logged, and both
        /// fields are cleared regardless.
        /// </summary>
        public void Stop()
        {
            try
            {
                _connection.Stop();
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.Stop", ex.Message + " " + ex.StackTrace);
            }
            _connection = null;
            _proxy = null;
        }

        /// <summary>
        /// Failures are logged and reported as false rather than thrown.
        /// </summary>
        public async Task<bool> SendLocation(LocationRequest locationRequest)
        {
            try
            {
                await _proxy.Invoke("SendLocation", new object[] { locationRequest }).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.SendLocation", ex.Message + " " + ex.StackTrace);
                return false;
            }
        }

		/// <summary>
		/// Sends the id plus an empty string as the second argument. A HubException's message is
		/// passed on in a NorvevexException; any other failure becomes
		/// NorvevexException("NoConnectionMessage").
		/// </summary>
		public async Task<bool> Resign(int participantId)
		{
			try
			{
			    return await _proxy.Invoke<bool>("Resign", new object[] { participantId, string.Empty }).ConfigureAwait(false);
            }
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.SaveParticipantInfo", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
		}

		/// <summary>
		/// Same error mapping as Resign; the bool result comes straight from the hub method
		/// AppStartUpdated.
		/// </summary>
		public async Task<bool> AppStart(int participantId, double lat, double lng)
		{
			try
			{
				var result = await _proxy.Invoke<bool>("AppStartUpdated", new object[] {participantId, lat, lng}).ConfigureAwait(false);

				return result;
			}
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.AppStart", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
		}

		/// <summary>
		/// The enum value is serialized as the second argument; the error mapping matches Resign.
		/// </summary>
		public async Task<bool> SaveBlisterStatus(int participantId, EBlisterStatus blisterStatus)
		{
			try
			{
				var result = await _proxy.Invoke<bool>("SaveBlisterStatus", new object[] {participantId, blisterStatus}).ConfigureAwait(false);

				return result;
			}
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.SaveParticipantInfo", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
		}

        /// <summary>
        /// The hub's bool result is returned unchanged; the error mapping matches Resign.
        /// </summary>
        public async Task<bool> SaveParticipantInfo(int participantId, string nickName, EAvatar avatar, Boolean allowBeginFollowed)
        {
            try
            {
                var result = await _proxy.Invoke<bool>("SaveParticipantInfo", new object[] { participantId, nickName, avatar, allowBeginFollowed }).ConfigureAwait(false);

                return result;
            }
            catch (HubException ex)
            {
                throw new NorvevexException(ex.Message);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.SaveParticipantInfo", ex.Message + " " + ex.StackTrace);
                throw new NorvevexException("NoConnectionMessage");
            }
        }

        /// <summary>
        /// Never throws: every failure is only logged, so callers get no signal that registration
        /// failed.
        /// </summary>
        public async Task SendRegisterParticipantOnHub(int participantId)
        {
            try
            {
                await _proxy.Invoke("RegisterParticipant", new object[] { participantId }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.RegisterParticipant", ex.Message + " " + ex.StackTrace);
            }
        }

        public async Task SendRegisterFriendsOnHub(IList<int> friendIds)
        {
            try
            {
                // An empty list skips the round trip. A HubException is swallowed without logging;
                // other failures are logged.
                if (friendIds.Any())
                    await _proxy.Invoke("RegisterFollowingFriends", new object[] { friendIds }).ConfigureAwait(false);
            }
            catch (HubException)
            {

            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.SendRegisterFriendsOnHub", ex.Message + " " + ex.StackTrace);
            }
        }

        public async Task<Shared.Core.Domain.Participant> GetParticipant(int participantId)
        {
            try
            {
                // Any failure is logged and yields null, the same value a null server result would
                // give.
                return await _proxy.Invoke<Shared.Core.Domain.Participant>("GetParticipant", new object[] { participantId }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.GetParticipant", ex.Message + " " + ex.StackTrace);
                return null;
            }
        }

		public async Task<Friend> GetFriendByWalkNumber(string friendWalkNumber)
        {
			try
			{
				// The walk number is sent as given; a HubException keeps its message, and other
				// failures map to "NoConnectionMessage".
				var friend = await _proxy.Invoke<Friend>("GetFriendByWalkNumber", new object[] {friendWalkNumber}).ConfigureAwait(false);

				return friend;
			}
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.GetFriendByWalkNumber", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
        }

		public async Task<Friend> GetFriendByMobileNumber(string friendMobileNumber)
		{
			try
			{
				// Same pattern as GetFriendByWalkNumber, keyed by mobile number.
				var friend = await _proxy.Invoke<Friend>("GetFriendByMobileNumber", new object[] {friendMobileNumber}).ConfigureAwait(false);

				return friend;
			}
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.GetFriendByMobileNumber", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
        }

		public async Task<IList<Friend>> GetFollowingFriends(IList<int> friendIds)
        {
            try
            {
                // Empty input returns an empty list without calling the hub. A HubException is
                // rethrown as NorvevexException; other failures also give an empty list.
                if (!friendIds.Any())
                    return new List<Friend>();

				return await _proxy.Invoke<IList<Friend>>("GetFollowingFriends", new object[] { friendIds }).ConfigureAwait(false);
            }
			catch (HubException ex)
			{
				throw new NorvevexException(ex.Message);
			}
			catch (Exception ex)
			{
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.GetFollowingFriends", ex.Message + " " + ex.StackTrace);
				return new List<Friend>();
			}
        }

		public async Task<bool> RemoveFriend(int friendId)
		{
			try
			{
				var succeeded = await _proxy.Invoke<bool>("RemoveFriend", new object[] {friendId}).ConfigureAwait(false);

				return succeeded;
			}
			catch (HubException)
			{
				// Every HubException is reported as "FriendNotFound", whatever message the server
				// sent.
				throw new NorvevexException("FriendNotFound");
			}
			catch (Exception ex)
			{
                // Non-hub failures are logged and surfaced as "NoConnectionMessage".
                Mvx.Resolve<IMvxTrace>().Trace(MvxTraceLevel.Error, "SocketHub.RemoveFriend", ex.Message + " " + ex.StackTrace);
				throw new NorvevexException("NoConnectionMessage");
			}
		}
	}
}

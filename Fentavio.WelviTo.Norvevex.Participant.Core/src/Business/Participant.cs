/*
 * Keeps the current participant in a shared static store and moves it between the remote service,
 * local persistence and subscribers. The synchronous setters only change the stored entity in
 * memory. The async methods route new or fetched entities through SaveAsync, then call
 * PersistLocalAsync, then notify subscribers, in that order. SaveAsync stamps LastUpdated, saves
 * the entity, stores any histories, and tries a local improvement when the last known location is
 * stale.
 */
using System;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Cirrious.CrossCore;
using MvvmCross.Plugins.AlertDialog.Abstractions;
using Newtonsoft.Json;
using Xamarin;
using System.Linq;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    public class Participant : BaseSingleBusiness<Participant, Shared.Core.Domain.Participant, IParticipantService>
    {
        public Participant ()
        {
        }

        /// <summary>
        /// Only changes the in-memory entity; nothing is persisted or published until another call
        /// such as SaveBlisterStatus or PersistLocalAsync.
        /// </summary>
        public static void UpdateBlisterStatus(EBlisterStatus blisterStatus)
        {
            Storage.DomainEntity.BlisterStatus = blisterStatus;
        }

        public static void UpdateParticipant(string nickName, EAvatar avatar, bool allowBeingFollowed)
        {
            Storage.DomainEntity.Nickname = nickName;
            Storage.DomainEntity.Avatar = avatar;
            Storage.DomainEntity.AllowBeingFollowed = allowBeingFollowed;
        }

        public static async Task ParticipantUpdated(Shared.Core.Domain.Participant participant)
        {
            await SaveAsync(participant).ConfigureAwait(false);
            await PersistLocalAsync().ConfigureAwait(false);

            // Storage is passed as both message arguments.
            Messenger.Publish(new Fma.Mvx.Message.MessageBase<Participant>(Storage, Storage));
        }

        public static async Task SaveBlisterStatus()
        {
            Insights.Track("SaveBlisterStatus");
            // Sends the blister status currently held in storage, so call UpdateBlisterStatus
            // first.
            await NorvevexSocket.SaveBlisterStatus(Storage.DomainEntity.Id, Storage.DomainEntity.BlisterStatus).ConfigureAwait(false);
        }

        public static async Task UpdateParticipantFromSocket()
        {
            // Any exception from the fetch, save or publish is swallowed, so callers cannot tell
            // whether the refresh happened.
            try
            {
                //update of the local cached storage.
                var participant = await Mvx.Resolve<IParticipantService>().GetCurrentParticipantAsync().ConfigureAwait(false);

                // A null result leaves storage untouched and publishes nothing.
                if (participant != null)
                {
                    await SaveAsync(participant).ConfigureAwait(false);
                    await PersistLocalAsync().ConfigureAwait(false);

                    PublishToSubscribers();
                    History.PublishToSubscribers();
                }
            }
            catch (Exception)
            {
            }
        }

        public static async Task SaveAsync(Shared.Core.Domain.Participant domainEntity)
        {
            // Set before Save so the saved entity carries the new timestamp.
            domainEntity.LastUpdated = DateTime.UtcNow;

            Save(domainEntity);

            if (domainEntity.Histories != null && domainEntity.Histories.Any())
                await History.Store(domainEntity.Histories).ConfigureAwait(false);

            // The location must be more than nine minutes old: a timestamp 10 minutes back gives
            // 10 > 9 and runs the improvement, while exactly 9 minutes does not.
            if (domainEntity.LastParticipantLocation != null && (DateTime.UtcNow - domainEntity.LastParticipantLocation.Timestamp).TotalMinutes > 9)
            {
                var participant = Storage.DomainEntity;
                // Works on the stored entity by ref, which may replace the local reference.
                var isImproved = LocalImprove.ImproveParticipant(ref participant);
                if (isImproved)
                {
                    Save(domainEntity);
                }
            }
        }

        public static async Task RefreshInitRefesh()
        {
            // Reloads from the local object store only, without saving or persisting.
            var participant = await Mvx.Resolve<ILocalObjectStorageService<Shared.Core.Domain.Participant>>().GetObjectAsync().ConfigureAwait(false);
            RefreshStorage(participant);
            PublishToSubscribers();
        }

        public static async Task ImproveParticipantLocally()
        {
            var participant = Storage.DomainEntity;
            var isImproved = LocalImprove.ImproveParticipant(ref participant);
            if (isImproved)
            {
                // If the location is stale, SaveAsync may run the improvement a second time.
                await SaveAsync(participant).ConfigureAwait(false);
                await PersistLocalAsync().ConfigureAwait(false);
                PublishToSubscribers();
            }
        }
    }
}

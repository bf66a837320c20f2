/*
 * Keeps one app-wide participant observable and refreshes it from messenger messages. Initialize
 * subscribes to MessageBase of the business participant. Each message's domain entity is mapped
 * into the observable: a new one is created only when it is null, and otherwise the values are
 * copied into the existing instance, so bound views keep the same object. UpdateParticipant writes
 * edited fields straight onto that observable.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Presentation
{
    internal sealed class Participant : ObservableBase
    {
        /// <summary>
        /// Created once when the class is first used; the private constructor means no other
        /// instance can be made.
        /// </summary>
        private static readonly Participant _instance = new Participant();
        private Participant() {}
        public static Participant Instance
        {
            get { return _instance; }
        }
        /// <summary>
        /// Holding the token keeps the messenger subscription alive; MvvmCross drops subscriptions
        /// whose token has been garbage collected.
        /// </summary>
        private MvxSubscriptionToken _participantToken;
        public void Initialize()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();

            _participantToken = messenger.Subscribe<MessageBase<Business.Participant>>((message) =>
            {
                GetSuccessAsyncHandler(message.Object);
            });
        }

        /// <summary>
        /// Starts as an empty observable, so the Map branch in the handler runs only after null has
        /// been assigned through the setter.
        /// </summary>
        private Shared.Core.Observable.Participant _participantObservable = new Shared.Core.Observable.Participant();

        public Shared.Core.Observable.Participant ParticipantObservable
        {
            get { return _participantObservable; }
            set
            {
                _participantObservable = value;
                RaisePropertyChanged(() => ParticipantObservable);
            }
        }

        private void GetSuccessAsyncHandler(Business.Participant participant)
        {
            if (ParticipantObservable == null)
            {
                ParticipantObservable = Mvx.Resolve<IObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Observable.Participant>>().Map(participant.DomainEntity);
            }
            else
            {
                Mvx.Resolve<IObjectMapper<Shared.Core.Domain.Participant, Shared.Core.Observable.Participant>>().UpdateDestination(participant.DomainEntity, ParticipantObservable);
            }
        }

        public void UpdateParticipant(string nickName, Shared.Core.Domain.Enums.EAvatar avatar, bool allowBeingFollowed)
        {
            ParticipantObservable.Nickname = nickName;
            ParticipantObservable.Avatar = avatar;
            ParticipantObservable.AllowBeingFollowed = allowBeingFollowed;
        }

    }
}

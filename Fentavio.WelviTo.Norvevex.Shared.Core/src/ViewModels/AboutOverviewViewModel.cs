/*
 * Shows the About content. The constructor subscribes to About messages from the MvvmCross
 * messenger and then starts Business.About.GetAsync. The first message that carries a domain
 * entity maps it to a new observable, and later messages copy their values into that same
 * observable. Each message sets IsLoading to false.
 */
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
    public class AboutOverviewViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// The token is kept in a field because the messenger holds subscriptions weakly by
        /// default, and a subscription whose token is collected stops receiving messages.
        /// </summary>
        private readonly MvxSubscriptionToken _token;

        private Fentavio.WelviTo.Norvevex.Shared.Core.Observable.About _aboutObservable;
        /// <summary>
        /// IsLoading starts as true, so the view shows a loading state until the first message
        /// arrives.
        /// </summary>
        private bool _isLoading = true;

        #endregion

        #region Constructors
        public AboutOverviewViewModel()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();

            // The subscription is made before the load starts, so a message published by that load
            // reaches this handler.
            _token = messenger.Subscribe<MessageBase<Business.About>>(message =>
            {
                SuccessAsyncHandler(message.Object);
            });

            //Load content
            Business.About.GetAsync();
        }
        #endregion

        #region Private Methods
        private void SuccessAsyncHandler(Fentavio.WelviTo.Norvevex.Shared.Core.Business.About about)
        {
            // Updating the existing observable in place, rather than replacing it, lets views
            // already bound to it keep the same object.
            if (AboutObservable == null)
            {
                if(about.DomainEntity != null)
                    AboutObservable = Mvx.Resolve<IObjectMapper<Domain.About, Fentavio.WelviTo.Norvevex.Shared.Core.Observable.About>>().Map(about.DomainEntity);
            }
            else
            {
                if(about.DomainEntity != null)
                    Mvx.Resolve<IObjectMapper<Domain.About, Fentavio.WelviTo.Norvevex.Shared.Core.Observable.About>>()
                        .UpdateDestination(about.DomainEntity, AboutObservable);
            }
            // A message whose DomainEntity is null leaves the observable unchanged but still ends
            // the loading state.
            IsLoading = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The about observable (Shared between ViewModels and Views)
        /// </summary>
        public Fentavio.WelviTo.Norvevex.Shared.Core.Observable.About AboutObservable
        {
            get { return _aboutObservable; }
            // The setter raises PropertyChanged on every assignment, even when the value is the
            // same.
            set
            {
                _aboutObservable = value; 
                RaisePropertyChanged(() => AboutObservable);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
        #endregion
    }
}

/*
 * Keeps an observable alert for the view, filled from alert messages published on the MvvmCross
 * messenger rather than loaded by this view model. The constructor subscribes, and each message's
 * domain entity is mapped into the bound observable. The loading flag is then cleared. A command
 * opens the information screen.
 */
using System;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
    public class AlertOverviewViewModel : BaseViewModel
    {
		/// <summary>
		/// Holds the subscription; the messenger drops it once this token is no longer referenced,
		/// so it must live as long as the view model.
		/// </summary>
		private readonly MvxSubscriptionToken _token;
		private Alert _alertObservable = new Alert();
		private bool _isLoading = true;
		
		public AlertOverviewViewModel()
		{
			IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
			_token = messenger.Subscribe<MessageBase<Business.Alert>>(message => SuccessAsyncHandler(message.Object));
		}
		
		/// <summary>
		/// The field starts as a new Alert, so the update-in-place branch runs unless
		/// AlertObservable was set to null. IsLoading is cleared even when the message carries no
		/// domain entity.
		/// </summary>
		private void SuccessAsyncHandler(Business.Alert alert)
		{
			if(this.AlertObservable == null)
			{
				if (alert.DomainEntity != null)
				{
					this.AlertObservable = Mvx.Resolve<IObjectMapper<Domain.Alert, Alert>>().Map(alert.DomainEntity);
				}
		   	}
		   	else
		   	{
				if (alert.DomainEntity != null)
				{
					Mvx.Resolve<IObjectMapper<Domain.Alert, Alert>>().UpdateDestination(alert.DomainEntity, this.AlertObservable);
				}
			}

			IsLoading = false;
		}

		public Alert AlertObservable
		{
			 get { return _alertObservable; }
             set
             {
				_alertObservable = value;
                RaisePropertyChanged(() => AlertObservable);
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
		
		public ICommand InformationOverviewCommand
        {
            get
            {
                return new MvxCommand(() =>
                                          {
											  ShowViewModel<InformationViewModel>();
                                          });
            }
        }
    }
}

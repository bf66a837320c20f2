using System.Collections.Generic;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Services;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels
{
	/// <summary>
	///     The route information overview view model.
	/// </summary>
	public class RouteInformationOverviewViewModel : BaseViewModel
	{
		private bool _previousButtonEnabled;

		private bool _nextButtonEnabled;

		private string _routeInformationCountAsString;

		/// <summary>
		///     Token used for messaging.
		/// </summary>
		private MvxSubscriptionToken _token;

		/// <summary>
		///     Event called after the view is created
		/// </summary>
		public RouteInformationOverviewViewModel()
		{
			// The subscription is made before the load starts so that a result published straight
			// away is not missed.
			var messenger = Mvx.Resolve<IMvxMessenger>();
			// The handler unsubscribes after the first result, so a later list message does not
			// reset the paging.
			_token = messenger.Subscribe<MessageBase<IList<RouteInformation>>>(message => SuccessAsyncHandler(message.Object));
			BaseListBusiness<RouteInformation, Domain.RouteInformation, IRouteInformationService>.GetAllAsync();
		}

		public bool IsLoading
		{
			get { return Presentation.RouteInformation.Instance.IsLoading; }
			set
			{
				Presentation.RouteInformation.Instance.IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}

		/// <summary>
		///     Success handler for loading route information
		/// </summary>
		/// <param name="routeInformations">Returns the loaded routeInformations</param>
		private void SuccessAsyncHandler(IList<RouteInformation> routeInformations)
		{
			IMvxMessenger messenger = Mvx.Resolve<IMvxMessenger>();
			// Only the first loaded list sets up paging; later list messages are ignored.
			messenger.Unsubscribe<MessageBase<IList<RouteInformation>>>(_token);
			// The count is taken from the presentation observables, not from the list in the
			// message.
			var routeInformationCount = Presentation.RouteInformation.Instance.Observables.Count;

			// With zero or one item there is nothing to page to, so Next stays disabled.
			NextButtonEnabled = routeInformationCount > 1;
			// The counter always starts at the first item, for example "1/4" with four items. With
			// an empty list it reads "1/0".
			RouteInformationCountAsString = string.Format("{0}/{1}", 1, routeInformationCount);

			Presentation.RouteInformation.Instance.SelectFirstRouteInformation();
		}

		public Observable.RouteInformation SelectedRouteInformationObservable
		{
			get { return Presentation.RouteInformation.Instance.SelectedObservable; }
			set
			{
				Presentation.RouteInformation.Instance.SelectedObservable = value;
				RaisePropertyChanged(() => SelectedRouteInformationObservable);
			}
		}

		public bool PreviousButtonEnabled
		{
			get { return _previousButtonEnabled; }
			set
			{
				_previousButtonEnabled = value;
				RaisePropertyChanged(() => PreviousButtonEnabled);
			}
		}

		public bool NextButtonEnabled
		{
			get { return _nextButtonEnabled; }
			set
			{
				_nextButtonEnabled = value;
				RaisePropertyChanged(() => NextButtonEnabled);
			}
		}

		public string RouteInformationCountAsString
		{
			get { return _routeInformationCountAsString; }
			set
			{
				_routeInformationCountAsString = value;
				RaisePropertyChanged(() => RouteInformationCountAsString);
			}
		}

		/// <summary>
		///     Command that is executed when the 'previous' command is called
		/// </summary>
		public ICommand PreviousRouteInformationCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					// The guard keeps a bound command from stepping past the first item when the
					// button is disabled.
					if (PreviousButtonEnabled)
					{
						var routeInformationCount = Presentation.RouteInformation.Instance.Observables.Count;
						// The returned index is zero-based, so 0 means the first item is now
						// selected.
						var selectedRouteInformationIndex = Presentation.RouteInformation.Instance.SelectPreviousRouteInformation();

						if (selectedRouteInformationIndex == 0)
						{
							PreviousButtonEnabled = false;
						}
						else
						{
							PreviousButtonEnabled = true;
						}

						// After stepping back there is always at least one item ahead, so Next is
						// enabled again.
						NextButtonEnabled = true;
						//When the indexes are set, we do not know the amount of items. Due to this we need to add 1 in the ui
						RouteInformationCountAsString = string.Format("{0}/{1}", selectedRouteInformationIndex + 1,routeInformationCount);
					}
				});
			}
		}

		/// <summary>
		///     Command that is executed when the 'Next' command is called
		/// </summary>
		public ICommand NextRouteInformationCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					// The guard keeps a bound command from stepping past the last item when the
					// button is disabled.
					if (NextButtonEnabled)
					{
						var routeInformationCount = Presentation.RouteInformation.Instance.Observables.Count;
						var selectedRouteInformationIndex = Presentation.RouteInformation.Instance.SelectNextRouteInformation();

						// The last item has index count minus one, for example index 3 of 4 items,
						// which disables Next.
						if (selectedRouteInformationIndex == routeInformationCount - 1)
						{
							NextButtonEnabled = false;
						}
						else
						{
							NextButtonEnabled = true;
						}

						// After stepping forward there is always an item behind, so Previous is
						// enabled again.
						PreviousButtonEnabled = true;
						//When the indexes are set, we do not know the amount of items. Due to this we need to add 1 in the ui
						RouteInformationCountAsString = string.Format("{0}/{1}", selectedRouteInformationIndex + 1,
							routeInformationCount);
					}
				});
			}
		}
	}
}

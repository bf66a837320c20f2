using System;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.ViewModels;
using Melrivan.Uncommon.Collections;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using FriendPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
	/// <summary>
	/// FriendViewModel
	/// </summary>
	public class FriendOverviewViewModel : BaseViewModel
	{
		private bool _isLoading = true;

		public FriendOverviewViewModel()
		{
		}

		/// <summary>
		///  Property of List of Collection type of FriendObservable
		/// </summary>
		public IObservableCollection<Friend> FriendObservables
		{

			// The list and IsLoading are kept on the shared presentation instance, so their values
			// outlive this view model.
			get { return FriendPresentation.Instance.Observables; }
			set 
			{
				FriendPresentation.Instance.Observables = value;
				RaisePropertyChanged(() => FriendObservables);
			}
		}

		/// <summary>
		/// This property adjusting when loaded tab
		/// </summary>
		public bool IsLoading {
			get { return FriendPresentation.Instance.IsLoading; }
			set { 
				FriendPresentation.Instance.IsLoading = value;
				RaisePropertyChanged(() => IsLoading);
			}
		}

		/// <summary>
		/// Event for invoke FriendDetailViewModel 
		/// </summary>
		public ICommand FriendDetailCommand {
			get {
				return new MvxCommand<Friend>((friend) =>
					{
						// An Id of zero is skipped and opens no detail view.
						if (friend.Id != 0)
							ShowViewModel<FriendDetailViewModel>(new { friendId = friend.Id });
					});
			}
		}

		/// <summary>
		/// Command for save new friend
		/// </summary>
		public ICommand AddFriendCommand
		{
			get 
			{
				return new MvxCommand(() => 
				{
					// Show add friend view
					ShowViewModel<AddFriendViewModel>();			
				});
			}
		}

		/// <summary>
		/// Command for showing the information overview
		/// </summary>
		public ICommand InformationOverviewCommand
		{
			get 
			{
				return new MvxCommand(() => 
					{
						// Show information view
						ShowViewModel<InformationViewModel>();			
					});
			}
		}

		/// <summary>
		/// Invitation message
		/// </summary>
		public string InviteMessage {
			get{ 
				// Fills the localized "Message" template with the participant's walk
				// number, e.g. "{0}" with 1234 gives "1234". The value is read on every get and
				// never raises a change notification.
				return String.Format(TextSource.GetText("Message"), SessionState.RegisteredParticipantWalkNumber);
			}
		}
	}
}

using System;
using System.Linq;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using MvvmCross.Plugins.AlertDialog;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using FriendPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend;
using NorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
	/// <summary>
	/// FriendDetailViewModel
	/// </summary>
	public class FriendDetailViewModel : BaseViewModel
	{
		private bool _isBusy;

		public FriendDetailViewModel()
		{
		}

		public void Init(string friendId)
		{
			// The selection lives on the shared FriendPresentation instance, so the detail view
			// and any other reader see the same friend.
			FriendPresentation.Instance.SetSelectedObservable(friendId);
		}

		/// <summary>
		/// Get Selected Observable off the Singleton components
		/// </summary>
		public Friend FriendObservable 
		{
			get { return FriendPresentation.Instance.SelectedObservable; }
			set 
			{
				FriendPresentation.Instance.SelectedObservable = value;
				RaisePropertyChanged(()=>FriendObservable);
			}
		}

		/// <summary>
		/// This property adjusting when loaded tab
		/// </summary>
		public bool IsBusy {
			get { return this._isBusy; }
			set { 
				this._isBusy = value;
				RaisePropertyChanged(() => IsBusy);
			}
		}

		public bool NorvevexStarted {
			get { return NorvevexDay.Instance.NorvevexStarted; }
			set { 
				NorvevexDay.Instance.NorvevexStarted = value;
				RaisePropertyChanged(() => NorvevexStarted);
			}
		}

		/// <summary>
		/// Remove for the Friends list
		/// </summary>
		public ICommand RemoveFriendCommand
		{
			get
			{
				// The friend parameter is not used; removal always acts on the selected
				// FriendObservable.
				return new MvxCommand<Friend>(async (friend) =>
					{
						Mvx.Resolve<IAlertDialog>().ShowConfirm(
							TextSource.GetText("RemoveFriendAlert"),
							this.RemoveFriendResponse,
							TextSource.GetText("RemoveFriendTitle"),
							SharedTextSource.GetText("Yes"),
							SharedTextSource.GetText("No"));
					});
			}
		}

		/// <summary>
		/// Command for Back press 
		/// </summary>
		public override ICommand GoBackCommand
		{
			get
			{
				// Clears the shared selection when the command runs, not when a binding reads it.
				var goBack = base.GoBackCommand;
				return new MvxCommand(() =>
				{
					FriendPresentation.Instance.ResetSelectedObservable();
					goBack.Execute(null);
				});
			}
		}

		/// <summary>
		/// Response to the confirm dialog
		/// </summary>
		private async void RemoveFriendResponse(bool response)
		{
			// Check if yes
			if (!response)
				return;

			try
			{
				this.IsBusy = true;

				// Remove from the list
				await Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend.RemoveFriend(this.FriendObservable.Id);

				this.IsBusy = false;

				// Close view
				Close(this);

				// Send message to order to close the FriendOverviewViewModel
				Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<CloseViewModelRequest>(new CloseViewModelRequest(), new CloseViewModelRequest()));
			}
			catch (NorvevexException norvevexEx)
			{				
				// The error text comes from the exception's LocalizedErrorString key, and the
				// button text is left empty.
				Mvx.Resolve<IAlertDialog>().ShowAlert(
					message: TextSource.GetText(norvevexEx.LocalizedErrorString),
					buttonClicked:()=>{},
					buttonText:string.Empty);

				this.IsBusy = false;
			}

		}
	}
}

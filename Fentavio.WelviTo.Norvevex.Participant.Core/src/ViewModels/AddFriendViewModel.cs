/*
 * Backs an add-friend screen where the user enters a walk number or a mobile number.
 * AddFriendCommand checks the input, then the connectivity, then how many friends are stored, and
 * then looks the friend up over the socket. A non-blank walk number is used first; otherwise the
 * mobile number is used. IsBusy stops a second run from starting while a lookup is awaited. On
 * success an alert confirms the add, and its callback closes this view model and publishes an
 * AddFriendViewCloseRequest message. A NorvevexException shows a localized alert and leaves the
 * screen open.
 */
using System;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
	public class AddFriendViewModel : BaseViewModel
	{
        private string _errorMessage;
        private bool _showErrorMessage;
        private bool _isBusy;
	    private string _walkNumber = string.Empty;
	    private string _mobileNumber = string.Empty;
	    public AddFriendViewModel()
	    {
            // The error text starts as the localized "FriendNotFound" string, and nothing in this
            // class changes it afterwards.
            ErrorMessage = TextSource.GetText("FriendNotFound");
        }

        /// <summary>
        /// The walk number.
        /// </summary>
        public string WalkNumber
        {
            get { return _walkNumber; }
            set
            {
                _walkNumber = value; 
                RaisePropertyChanged(() => WalkNumber);
            }
        }

        /// <summary>
        /// The mobile number.
        /// </summary>
        public string MobileNumber
        {
            get { return _mobileNumber; }
            set {
                _mobileNumber = value; 
                RaisePropertyChanged(() => MobileNumber);
            }
        }

        /// <summary>
        /// Error message when entered friend not found
        /// </summary>
	    public string ErrorMessage
	    {
	        get
	        {
	            return _errorMessage;
	        }
	        set
	        {
	            _errorMessage = value;
	            RaisePropertyChanged(() => ErrorMessage);
	        }
	    }

        /// <summary>
        /// The text is read from TextSource on every get and never raises a change notification.
        /// </summary>
        public string LoadingText
        {
            get
            {
                return TextSource.GetText("Loading");
            }	
        }

        /// <summary>
        /// Determines whether show error message
        /// </summary>
        public bool ShowErrorMessage
	    {
	        get
	        {
	            return _showErrorMessage;
	        }
	        set
	        {
	            _showErrorMessage = value;
	            RaisePropertyChanged(() => ShowErrorMessage);
	        }
	    }

        /// <summary>
        /// Gets and sets is viewmodel busy
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        } 

		/// <summary>
		/// Gets add friend command.
		/// </summary>
		public System.Windows.Input.ICommand AddFriendCommand
		{
			get
			{
			    // A new MvxCommand is built on each get of this property, so the busy flag, not
			    // the command instance, is what prevents overlapping runs.
			    return new MvxCommand(async () =>
			    {
                    // Because IsBusy is checked and then set before any await, a second tap during
                    // a pending lookup returns here at once.
                    if (IsBusy)
                        return;

                    IsBusy = true;

                    // If both fields are null, empty or whitespace only, the general error alert
                    // is shown and the command returns without a lookup.
                    if (string.IsNullOrWhiteSpace(WalkNumber) && string.IsNullOrWhiteSpace(MobileNumber))
                    {
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("GeneralError"),
                            () => { }, string.Empty);
                        ShowErrorMessage = false;
                        IsBusy = false;
                        return;
                    }

			        // When the network is unreachable, only the alert is shown and the busy flag
			        // is reset; no lookup is attempted.
			        if (ParticipantSessionState.NetworkStatus == global::Fentavio.WelviTo.MvxPlugins.ConnectivityManager.ENetworkStatus.NotReachable)
			        {
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"),
                            () => { }, string.Empty);
			             ShowErrorMessage = false;
			             IsBusy = false;
			        }
                    else if(Norvevex.Shared.Core.Business.Friend.GetAll().Count > 12)
                    {
                        // The friend limit is strict: with 12 stored friends the add still goes
                        // ahead, while 13 or more are refused. This branch leaves ShowErrorMessage
                        // unchanged.
                        Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("ToManyFriends"),
                            () => { }, string.Empty);
                        IsBusy = false;
                    }
                    else
                    {
                        ShowErrorMessage = false;
                        if (!string.IsNullOrWhiteSpace(WalkNumber))
                        {
                            await AddFriendByWalkNumber();
                        }
                        else
                        {
                            await AddFriendByMobileNumber();
                        }

                        // This runs only after the lookup finishes; an NorvevexException is caught
                        // inside the add methods, but any other exception skips this line and
                        // leaves IsBusy true.
                        IsBusy = false;
                    }
                });
			}
		}

        /// <summary>
        /// Looks up the friend by walk number over the socket; on an NorvevexException it shows the
        /// localized error text and the screen stays open.
        /// </summary>
        async System.Threading.Tasks.Task AddFriendByWalkNumber()
        {
            try
            {

                // If the lookup returns without throwing, the add counts as a success; the close
                // and the publish then run from the alert's callback, not straight after the
                // lookup.
                await Norvevex.Shared.Core.Business.Friend.GetFriendByWalkNumberFromSocket(WalkNumber);

                Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("FriendAdded"), () =>
                {
                    Close(this);
                    Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<AddFriendViewCloseRequest>(new AddFriendViewCloseRequest(), new AddFriendViewCloseRequest()));
                }, string.Empty);
            }
            catch (NorvevexException ex)
            {
                // The exception's LocalizedErrorString is used as a TextSource key, not shown
                // directly.
                Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText(ex.LocalizedErrorString),
                               () => { }, string.Empty);
            }
        }

        async System.Threading.Tasks.Task AddFriendByMobileNumber()
        {
            try
            {

                // Only spaces are stripped before the number is sent, so "070 123 45" goes out as
                // "07012345", while dashes or other separators are kept.
                await Norvevex.Shared.Core.Business.Friend.GetFriendByMobileNumberFromSocket(MobileNumber.Replace(" ", string.Empty));

                Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("FriendAdded"), () =>
                {
                    // As in the walk-number path, the view is closed before the close request is
                    // published.
                    Close(this);
                    Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<AddFriendViewCloseRequest>(new AddFriendViewCloseRequest(), new AddFriendViewCloseRequest()));
                }, string.Empty);
            }
            catch (NorvevexException ex)
            {
                Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText(ex.LocalizedErrorString),
                               () => { }, string.Empty);
            }
        }
    }
}

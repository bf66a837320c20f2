/*
 * Lets the user add a friend by walk number or mobile number, and optionally make that friend the
 * one the session follows. AddFriendCommand checks the input, network status and current friend
 * count, then hands off to one of two lookup methods. Both lookup methods pass the found friend to
 * AddFriendToDashboard, then close the view and publish an AddFriendViewCloseRequest message. The
 * IsBusy flag is shared by all these steps and blocks overlapping runs while a lookup is pending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;

using MvvmCross.Plugins.AlertDialog;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    public class AddFriendViewModel : BaseViewModel
    {
        private string _errorMessage;
        private bool _showErrorMessage;
        private bool _shouldAddToDashboard;
        private bool _isBusy;
        private string _walkNumber = string.Empty;
        private string _mobileNumber = string.Empty;

        public AddFriendViewModel()
        {
            // ErrorMessage is preset to the not-found text; the command itself only hides it and
            // reports failures through alert dialogs.
            ErrorMessage = TextSource.GetText("FriendNotFound");
            // True only when the session's RegisteredParticipantId is 0, and this decides which
            // branch AddFriendToDashboard takes.
            ShouldAddToDashboard = FollowerSessionState.Instance.RegisteredParticipantId == 0;
        }

        public string WalkNumber
        {
            get { return _walkNumber; }
            set
            {
                _walkNumber = value;
                RaisePropertyChanged(() => WalkNumber);
            }
        }

        public string MobileNumber
        {
            get { return _mobileNumber; }
            set
            {
                _mobileNumber = value;
                RaisePropertyChanged(() => MobileNumber);
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        public string LoadingText
        {
            get { return TextSource.GetText("Loading"); }
        }

        public bool ShowErrorMessage
        {
            get { return _showErrorMessage; }
            set
            {
                _showErrorMessage = value;
                RaisePropertyChanged(() => ShowErrorMessage);
            }
        }

        public bool ShouldAddToDashboard
        {
            get { return _shouldAddToDashboard; }
            set
            {
                _shouldAddToDashboard = value;
                RaisePropertyChanged(() => ShouldAddToDashboard);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Each read of this property builds a new MvxCommand, so duplicate runs are stopped by the
        /// IsBusy check, not by the command instance.
        /// </summary>
        public ICommand AddFriendCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (IsBusy)
                        return;

                    // Set before any await, so a second tap during the lookup returns at the check
                    // above.
                    IsBusy = true;

                    // A lookup needs at least one of the two numbers; whitespace-only input counts
                    // as empty.
                    if (string.IsNullOrWhiteSpace(WalkNumber) && string.IsNullOrWhiteSpace(MobileNumber))
                    {
                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("GeneralError"), () => { /*nothing to do*/ }, string.Empty);
                        ShowErrorMessage = false;
                        IsBusy = false;
                        return;
                    }

                    if (FollowerSessionState.NetworkStatus == ENetworkStatus.NotReachable)
                    {
                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { /*nothing to do*/ }, string.Empty);
                        ShowErrorMessage = false;
                        IsBusy = false;
                        return;
                    }

                    // GetAll is materialised only to count the friends already stored.
                    var currentFriendList = Friend.GetAll().ToList();

                    // Only counts above 12 are refused: with 12 existing friends the add goes
                    // ahead, with 13 it is blocked.
                    if (currentFriendList.Count > 12)
                    {
                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("ToManyFriends"), () => { /*nothing to do*/ }, string.Empty);
                        IsBusy = false;
                        return;
                    }

                    ShowErrorMessage = false;

                    try
                    {
                        // The walk number wins when both fields are filled, so the mobile number
                        // is then ignored.
                        if (!string.IsNullOrWhiteSpace(WalkNumber))
                        {
                            await AddFriendByWalkNumber();
                        }
                        else
                        {
                            await AddFriendByMobileNumber();
                        }
                    }
                    catch (Exception)
                    {
                        // A NorvevexException is caught inside each add method; any other one is
                        // shown as a general error here.
                        Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("GeneralError"), () => { /*nothing to do*/ }, string.Empty);
                    }

                    // Reached after success, a lookup failure and any other exception.
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// On a NorvevexException the alert uses the exception's localized key and the view stays
        /// open. Other exceptions, including ones thrown inside AddFriendToDashboard, go to the
        /// command's catch.
        /// </summary>
        private async Task AddFriendByWalkNumber()
        {
            try
            {
                var result = await Friend.GetFriendByWalkNumberFromSocket(WalkNumber);

                await AddFriendToDashboard(result);

                // Close and the message run only after the dashboard step has finished, so a
                // failed persist leaves the view open.
                Close(this);

                Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<AddFriendViewCloseRequest>(new AddFriendViewCloseRequest(), new AddFriendViewCloseRequest()));
            }
            catch (NorvevexException ex)
            {
                Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText(ex.LocalizedErrorString), () => { /*nothing to do*/ }, string.Empty);
            }
        }

        /// <summary>
        /// Takes the domain Friend returned by the socket lookup, not the business Friend alias
        /// used elsewhere in this class.
        /// </summary>
        private async Task AddFriendToDashboard(Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Friend friend)
        {
            if (ShouldAddToDashboard)
            {
                // Both ids are set before Persist so that the saved session already holds the new
                // followed participant.
                FollowerSessionState.Instance.FollowedParticipantId = friend.Id;
                Friend.SelectedFriendId = friend.Id;

                await SessionState.Persist();

                // Runs after the session is saved, so the selected friend is refreshed from the id
                // stored just above.
                Friend.UpdateSelectedFriend();

                Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("FriendAddedDashboard"), () => { /*nothing to do*/ }, string.Empty);
            }
            else
            {
                // Without the dashboard flag the friend is only added; the followed participant
                // and the session are left untouched.
                Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("FriendAdded"), () => { /*nothing to do*/ }, string.Empty);
            }
        }

        private async Task AddFriendByMobileNumber()
        {
            try
            {
                // Only plain spaces are removed, so "06 12 34" is sent as "061234"; tabs or dashes
                // stay in the number.
                var result = await Friend.GetFriendByMobileNumberFromSocket(MobileNumber.Replace(" ", string.Empty));

                await AddFriendToDashboard(result);

                Close(this);

                Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<AddFriendViewCloseRequest>(new AddFriendViewCloseRequest(), new AddFriendViewCloseRequest()));
            }
            catch (NorvevexException ex)
            {
                Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText(ex.LocalizedErrorString), () => { /*nothing to do*/ }, string.Empty);
            }
        }
    }
}

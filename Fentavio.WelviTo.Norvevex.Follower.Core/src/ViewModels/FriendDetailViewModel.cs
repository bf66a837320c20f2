/*
 * Shows one friend held as the current selection in the shared FriendSingleton and lets the user
 * remove that friend, open the message screen for them, or make them the followed participant on
 * the dashboard. Init selects the friend by id, and the properties read and write shared
 * singletons, so any other code using those singletons sees the same selection and day state.
 * Removal goes through a confirm dialog and then RemoveFriendResponse. The removal and dashboard
 * paths both save session state before calling UpdateSelectedFriend, then close this view and
 * publish a close request through the messenger. Running the back command clears the shared
 * selection.
 */
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using Fentavio.WelviTo.Fma.Mvx.Message;
using MvvmCross.Plugins.AlertDialog;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using BusinessFriend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;
using FriendSingleton = Fentavio.WelviTo.Fma.Mvx.Presentation.SingletonBase<Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend>;
using NorvevexDaySingleton = Fentavio.WelviTo.Fma.Mvx.Presentation.SingletonBase<Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay>;


#pragma warning disable 108

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    public class FriendDetailViewModel : BaseViewModel
    {
        public FriendDetailViewModel()
        {
        }


        /// <summary>
        /// Must run before FriendObservable is read, because the getter returns whatever the
        /// singleton has selected for this id.
        /// </summary>
        public void Init(string friendId)
        {
            FriendSingleton.Instance.SetSelectedObservable(friendId);
        }

        /// <summary>
        /// Has no backing field: setting it replaces the selection that every user of
        /// FriendSingleton.Instance sees.
        /// </summary>
        public Friend FriendObservable
        {
            get { return FriendSingleton.Instance.SelectedObservable; }
            set
            {
                FriendSingleton.Instance.SelectedObservable = value;
                RaisePropertyChanged(() => FriendObservable);
            }
        }

        private bool _isBusy;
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
        /// Only opens the confirm dialog; the user's Yes or No reaches RemoveFriendResponse as true
        /// or false.
        /// </summary>
        public ICommand RemoveFriendCommand
        {
            get
            {
                return new MvxCommand<Friend>(async friend =>
                {
                    Mvx.Resolve<IAlertDialog>().ShowConfirm(TextSource.GetText("RemoveFriendAlert"), RemoveFriendResponse, TextSource.GetText("RemoveFriendTitle"), SharedTextSource.GetText("Yes"), SharedTextSource.GetText("No"));
                });
            }
        }

        public ICommand SendLbmToFriendCommand
        {
            get
            {
                // Navigation uses the id of the friend currently held in FriendObservable.
                return new MvxCommand<Friend>(friend => ShowViewModel<SendLbmViewModel>(new { friendId = FriendObservable.Id }));
            }
        }

        /// <summary>
        /// Stored on the shared day singleton, so the value can change without this view model
        /// being involved.
        /// </summary>
        public bool NorvevexStarted
        {
            get { return NorvevexDaySingleton.Instance.NorvevexStarted; }
            set
            {
                NorvevexDaySingleton.Instance.NorvevexStarted = value;
                RaisePropertyChanged(() => NorvevexStarted);
            }
        }

        public ICommand AddFriendToDashboardCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Both ids are assigned before Persist, so the saved session already names
                    // this friend, and UpdateSelectedFriend is called only after the save.
                    FollowerSessionState.Instance.FollowedParticipantId = FriendObservable.Id;
                    BusinessFriend.SelectedFriendId = FriendObservable.Id;
                    await SessionState.Persist();
                    BusinessFriend.UpdateSelectedFriend();

                    Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("FriendAddedDashboard"), () => { }, string.Empty);
                   
                    // Closes this view first, then publishes a CloseViewModelRequest so that
                    // subscribers to the messenger can react as well.
                    Close(this);
                    Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<CloseViewModelRequest>(new CloseViewModelRequest(), new CloseViewModelRequest()));
                });
            }
        }

        public override ICommand GoBackCommand
        {
            get
            {
                // The shared selection is cleared when the command runs, not when it is read.
                var goBack = base.GoBackCommand;
                // The base command is fetched each time this property is read and is captured by
                // the returned command.
                return new MvxCommand(() =>
                {
                    FriendSingleton.Instance.ResetSelectedObservable();
                    goBack.Execute(null);
                });
            }
        }

        /// <summary>
        /// Async void, since the dialog callback expects a void delegate. Only NorvevexException is
        /// caught here; any other exception escapes the method.
        /// </summary>
        private async void RemoveFriendResponse(bool response)
        {
            // A No answer leaves the friend, the session and IsBusy unchanged.
            if (response)
            {
                IsBusy = true;
                try
                {
                    await BusinessFriend.RemoveFriend(FriendObservable.Id);

                    // On success IsBusy is cleared here; on a NorvevexException the catch block
                    // clears it.
                    IsBusy = false;

                    // If the removed friend was being followed, the follow is reset to 0 and
                    // saved, and SelectedFriendId is reset to 0. After that, neither the session
                    // nor the selection refers to the removed id.
                    if (FriendObservable.Id == FollowerSessionState.Instance.FollowedParticipantId)
                    {
                        FollowerSessionState.Instance.FollowedParticipantId = 0;
                        await SessionState.Persist();

                        BusinessFriend.SelectedFriendId = 0;
                        BusinessFriend.UpdateSelectedFriend();
                    }

                    // Uses the same close-then-publish order as adding a friend to the dashboard.
                    Close(this);
                    Mvx.Resolve<IMvxMessenger>().Publish(new MessageBase<CloseViewModelRequest>(new CloseViewModelRequest(), new CloseViewModelRequest()));
                }
                catch (NorvevexException exception)
                {
                    // The exception carries a text key, which is looked up through TextSource for
                    // the alert.
                    Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText(exception.LocalizedErrorString), () => { }, string.Empty);
                    IsBusy = false;
                }
            }
        }
    }
}

/*
 * Lists the friends kept in the shared FriendSingleton and opens the detail, add-friend and
 * information screens. The collection and the loading flag are both stored on the singleton, so
 * changes made through it elsewhere show up here. The setters raise change notifications for
 * bindings. Opening a detail screen passes the friend's id, which FriendDetailViewModel.Init uses
 * to select that friend.
 */
using System.Windows.Input;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Cirrious.MvvmCross.ViewModels;
using Melrivan.Uncommon.Collections;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using FriendSingleton = Fentavio.WelviTo.Fma.Mvx.Presentation.SingletonBase<Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend>;

#pragma warning disable 108

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    public class FriendOverviewViewModel : BaseViewModel
    {
        public FriendOverviewViewModel()
        {
        }

        public IObservableCollection<Friend> FriendObservables
        {
            get { return FriendSingleton.Instance.Observables; }
            set
            {
                FriendSingleton.Instance.Observables = value;
                RaisePropertyChanged(() => FriendObservables);
            }
        }

        private bool _isLoading = true;
        public bool IsLoading
        {
            // Both the getter and the setter go through the singleton's IsLoading.
            get { return FriendSingleton.Instance.IsLoading; }
            set
            {
                FriendSingleton.Instance.IsLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public ICommand FriendDetailCommand
        {
            get
            {
                return new MvxCommand<Friend>(friend =>
                {
                    // A friend whose Id is 0 opens nothing. A friend with Id 42, for example,
                    // navigates with friendId = 42.
                    if (friend.Id != 0)
                        ShowViewModel<FriendDetailViewModel>(new {friendId = friend.Id});
                });
            }
        }

        public ICommand AddFriendCommand
        {
            // Opens the add-friend screen with no parameters.
            get { return new MvxCommand(() => ShowViewModel<AddFriendViewModel>()); }
        }

        public ICommand InformationOverviewCommand
        {
            get
            {
                return new MvxCommand(() => ShowViewModel<InformationViewModel>());
            }
        }
    }
}

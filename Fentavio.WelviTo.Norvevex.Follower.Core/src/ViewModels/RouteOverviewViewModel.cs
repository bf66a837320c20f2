/*
 * Backs a route overview that fills itself from messenger messages subscribed to in the
 * constructor. A route-list message replaces the route collection with the routes' domain entities
 * and the POI collection with every POI the business layer returns. It then calls the view's route
 * callback with the new routes and clears the loading flag. A single-friend or friend-list message
 * only calls the view's friend callback, because the friend list itself lives in a shared
 * presentation singleton. The commands navigate to friend detail or the information view.
 */
namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    using BaseViewModel = Fma.Mvx.ViewModels.BaseViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Fma.Mvx.Business;
    using Microsoft.AspNet.SignalR.Client;
    using Newtonsoft.Json;
    using Fentavio.WelviTo.Fma.Mvx.Message;
    using Shared.Core.Domain;
    using Shared.Core.Observable;
    using Shared.Core.Domain.Enums;
    using Shared.Core.Business;
    using Shared.Core.Presentation;
    using Cirrious.MvvmCross.Plugins.Messenger;
    using Melrivan.Uncommon.Collections;

    public class RouteOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// The tokens returned by Subscribe are stored so the subscriptions stay tied to this view
        /// model.
        /// </summary>
        private readonly MvxSubscriptionToken _routeToken;
        private readonly MvxSubscriptionToken _friendToken;
        private readonly MvxSubscriptionToken _friendsToken;
        /// <summary>
        /// Set by the consuming view; each is called only when it is non-null.
        /// </summary>
        public Action<IList<Shared.Core.Domain.Route>> RoutesUpdatedAsyncCallback;
        public Action FriendUpdateAsyncCallback;

        public RouteOverviewViewModel()
        {
            var messenger = Cirrious.CrossCore.Mvx.Resolve<IMvxMessenger>();
            _routeToken = messenger.Subscribe<MessageBase<IList<Shared.Core.Business.Route>>>(message =>
            {
                SuccessAsyncHandler(message.Object);
            });

            // The message payload is ignored in both friend handlers; they only signal the view to
            // refresh.
            _friendToken = messenger.Subscribe<MessageBase<Shared.Core.Business.Friend>>(message =>
            {
                InvokeFriendUpdateAsyncCallback();
            });

            _friendsToken = messenger.Subscribe<MessageBase<IList<Shared.Core.Business.Friend>>>(message =>
            {
                InvokeFriendUpdateAsyncCallback();
            });
        }

        private void InvokeRoutesUpdatedAsyncCallback()
        {
            // Copying to a local means a callback cleared between the check and the call cannot
            // cause a null dereference.
            var handler = RoutesUpdatedAsyncCallback;
            if (handler != null)
            {
                handler(RouteObservables);
            }
        }

        private void InvokeFriendUpdateAsyncCallback()
        {
            var handler = FriendUpdateAsyncCallback;
            if (handler != null)
            {
                handler();
            }
        }

        private void SuccessAsyncHandler(IList<Shared.Core.Business.Route> routes)
        {
            // Each collection is replaced outright rather than edited, so bindings are notified
            // through the property setters.
            RouteObservables = new UncommonObservableCollection<Shared.Core.Domain.Route>(routes.Select(x => x.DomainEntity).ToList());
            // POIs come from GetAll on every route message, not from the message payload.
            PoiObservables = new UncommonObservableCollection<Shared.Core.Domain.Poi>(Fma.Mvx.Business.BaseListBusinessGenKey<Shared.Core.Business.Poi, Shared.Core.Domain.Poi, Shared.Core.Services.Interfaces.IPoiService>.GetAll().Select(x => x.DomainEntity).ToList());

            // Runs after both collections are replaced, so the callback sees the new routes, and
            // IsLoading only drops afterwards.
            InvokeRoutesUpdatedAsyncCallback();

            IsLoading = false;
        }

        private IObservableCollection<Shared.Core.Domain.Route> _routeObservables = new UncommonObservableCollection<Shared.Core.Domain.Route>(new List<Shared.Core.Domain.Route>());
        public IObservableCollection<Shared.Core.Domain.Route> RouteObservables
        {
            get
            {
                return _routeObservables;
            }
            set
            {
                _routeObservables = value;
                RaisePropertyChanged(() => RouteObservables);
            }
        }

        private IObservableCollection<Shared.Core.Domain.Poi> _poiObservables = new UncommonObservableCollection<Shared.Core.Domain.Poi>(new List<Shared.Core.Domain.Poi>());
        public IObservableCollection<Shared.Core.Domain.Poi> PoiObservables
        {
            get
            {
                return _poiObservables;
            }
            set
            {
                _poiObservables = value;
                RaisePropertyChanged(() => PoiObservables);
            }
        }

        /// <summary>
        /// Starts true and only becomes false once the first route message has been handled.
        /// </summary>
        private bool _isLoading = true;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Reads and writes the Friend presentation singleton, so setting it replaces the
        /// collection for every other reader of that instance.
        /// </summary>
        public IObservableCollection<Shared.Core.Observable.Friend> FriendObservables
        {
            get
            {
                return Shared.Core.Presentation.Friend.Instance.Observables;
            }
            set
            {
                Shared.Core.Presentation.Friend.Instance.Observables = value;
                RaisePropertyChanged(() => FriendObservables);
            }
        }

        public ICommand FriendDetailCommand
        {
            get
            {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand<Shared.Core.Observable.Friend>(friend =>
                {
                    // A friend with Id 0 opens no detail view.
                    if (friend.Id != 0)
                    {
                        ShowViewModel<FriendDetailViewModel>(new { friendId = friend.Id });
                    }
                });
            }
        }

        public ICommand FriendByIdDetailCommand
        {
            get
            {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand<string>(friendId =>
                {
                    // Only the exact string "0" is skipped, so values like "00" or " 0" still
                    // navigate.
                    if (!friendId.Equals("0"))
                    {
                        // Passes the id as a string, whereas FriendDetailCommand passes the
                        // numeric Id.
                        ShowViewModel<FriendDetailViewModel>(new { friendId = friendId });
                    }
                });
            }
        }

        public ICommand InformationOverviewCommand
        {
            get
            {
                return new Cirrious.MvvmCross.ViewModels.MvxCommand(() =>
                {
                    ShowViewModel<Shared.Core.ViewModels.InformationViewModel>();
                });
            }
        }
    }
}

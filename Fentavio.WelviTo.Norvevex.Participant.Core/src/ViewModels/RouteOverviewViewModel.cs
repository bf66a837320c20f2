/*
 * Backs a route overview screen that reacts to messages published through the MvvmCross messenger.
 * The constructor subscribes to a route-list message, a single-friend message and a friend-list
 * message. A route-list message replaces the route and point-of-interest collections, fires the
 * routes callback and clears the loading flag. Either friend message only fires the friend
 * callback. Participant and friend data are not stored here but read and written through shared
 * presentation singletons, so anything else using those singletons sees the same objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Melrivan.Uncommon.Collections;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using FriendPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Friend;
using FriendBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;
using FriendViewModel = Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels.FriendDetailViewModel;
using ObservableParticipant = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Participant;
using Route = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Route;
using RouteBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Route;
using Poi = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Poi;
using PoiBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Poi;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    public class RouteOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// The messenger drops a subscription once its token is garbage collected, so these tokens
        /// must live as long as the view model.
        /// </summary>
        private readonly MvxSubscriptionToken _routeToken;
        private readonly MvxSubscriptionToken _friendToken;
        private readonly MvxSubscriptionToken _friendsToken;
        private IObservableCollection<Route> _routeObservables = new UncommonObservableCollection<Route>(new List<Route>());
        private IObservableCollection<Poi> _poiObservables = new UncommonObservableCollection<Poi>(new List<Poi>());
        /// <summary>
        /// Starts true and stays true until the first route-list message arrives.
        /// </summary>
        private bool _isLoading = true;

        public RouteOverviewViewModel()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            _routeToken = messenger.Subscribe<MessageBase<IList<RouteBusiness>>>(message => SuccessAsyncHandler(message.Object));
            _friendToken = messenger.Subscribe<MessageBase<FriendBusiness>>(message => InvokeFriendUpdateAsyncCallback());
            _friendsToken = messenger.Subscribe<MessageBase<IList<FriendBusiness>>>(message => InvokeFriendUpdateAsyncCallback());
        }
        /// <summary>
        /// Public fields a view assigns to hear about updates; they are invoked from the messenger
        /// handlers on the publishing thread, and a null value means nobody is listening.
        /// </summary>
        public Action<IList<Route>> RoutesUpdatedAsyncCallback;
        public Action FriendUpdateAsyncCallback;

        private void InvokeRoutesUpdatedAsyncCallback()
        {
            // Copying to a local means a concurrent reset to null between the check and the call
            // cannot cause a NullReferenceException.
            var handler = RoutesUpdatedAsyncCallback;
            if (handler != null) handler(RouteObservables);
        }

        private void InvokeFriendUpdateAsyncCallback()
        {
            var handler = FriendUpdateAsyncCallback;
            if (handler != null) handler();
        }

        /// <summary>
        /// Points of interest come from PoiBusiness.GetAll, not from the message; for example, a
        /// message carrying 3 routes yields 3 route entities, with points of interest from that
        /// separate call. Both collections are replaced before the callback so it already sees the
        /// new routes, and IsLoading is cleared last.
        /// </summary>
        private void SuccessAsyncHandler(IList<RouteBusiness> routes)
        {
            RouteObservables = new UncommonObservableCollection<Route>(routes.Select(x => x.DomainEntity).ToList());
            PoiObservables = new UncommonObservableCollection<Poi>(PoiBusiness.GetAll().Select(x => x.DomainEntity).ToList());
            InvokeRoutesUpdatedAsyncCallback();
            IsLoading = false;
        }

        public IObservableCollection<Route> RouteObservables
        {
            get { return _routeObservables; }
            set
            {
                _routeObservables = value;
                RaisePropertyChanged(() => RouteObservables);
            }
        }

        public IObservableCollection<Poi> PoiObservables
        {
            get { return _poiObservables; }
            set
            {
                _poiObservables = value;
                RaisePropertyChanged(() => PoiObservables);
            }
        }

        /// <summary>
        /// Getter and setter go straight to the presentation singleton; this view model only raises
        /// the change notification.
        /// </summary>
        public ObservableParticipant ParticipantObservable
        {
            get { return Presentation.Participant.Instance.ParticipantObservable; }
            set
            {
                Presentation.Participant.Instance.ParticipantObservable = value;
                RaisePropertyChanged(() => ParticipantObservable);
            }
        }

        public IObservableCollection<Friend> FriendObservables
        {
            get { return FriendPresentation.Instance.Observables; }
            set
            {
                FriendPresentation.Instance.Observables = value;
                RaisePropertyChanged(() => FriendObservables);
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

        /// <summary>
        /// A new command is built on every read; a friend whose Id is 0 opens nothing.
        /// </summary>
        public System.Windows.Input.ICommand FriendDetailCommand
        {
            get
            {
                return new MvxCommand<Friend>(friend =>
                {
                    if (friend.Id != 0)
                        ShowViewModel<FriendViewModel>(new { friendId = friend.Id });
                });
            }
        }
        
        public System.Windows.Input.ICommand FriendByIdDetailCommand
        {
            get
            {
                // The anonymous object's property name, friendId, becomes the navigation parameter
                // name, and the id string "0" is ignored, mirroring the check above.
                return new MvxCommand<string>(friendId =>
                {
                    if (!friendId.Equals("0"))
                        ShowViewModel<FriendViewModel>(new { friendId });
                });
            }
        }

        public System.Windows.Input.ICommand InformationOverviewCommand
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

/*
 * Backs a dashboard for one followed participant, showing the current day, a countdown to the
 * start, news, weather and the participant's status and distance. The constructor subscribes to
 * messenger messages for a friend, a route list, a day list and help-overlay requests, and also to
 * network status changes. Each handler raises property-changed notifications so that bindings
 * re-read the getters, which compute their values on every read. A friend message goes through
 * GetSuccessAsyncHandler, which creates or updates the observable friend only when the id matches
 * the followed participant. Before the start, a timer refreshes the countdown strings every second
 * and disposes itself once NorvevexStarted turns true.
 */
using System;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Message;
using MvvmCross.Plugins.AlertDialog;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Friend;
using News = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.News;
using Weather = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Weather;
using NorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay;
using NewsPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.News;
using WeatherPresentation = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Weather;
using BusinessFriend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;
using BusinessNorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Business.NorvevexDay;
using Route = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Route;
using DomainFriend = Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Friend;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    /// <summary>
    /// Dashboard for the followed walker. Most display values are read from shared singletons
    /// (NorvevexDay, News and Weather presentation instances), so this view model mainly raises change
    /// notifications when messenger messages or the timer arrive.
    /// </summary>
    public class DashboardOverviewViewModel : BaseViewModel
    {
        private Friend _friendObservable;
        /// <summary>
        /// Subscription tokens are kept in fields because an MvvmCross messenger subscription lasts
        /// only as long as its token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _friendToken;
        private readonly MvxSubscriptionToken _routeToken;
        private readonly MvxSubscriptionToken _norvevexDayToken;
        private readonly MvxSubscriptionToken _helpOverlayToken;
        /// <summary>
        /// Stays null when the start has already happened at construction, because the timer is
        /// then never created.
        /// </summary>
        private Timer _timer;
        private IConnectivityManager _connectivityManager;
        private bool _isLoading = true;
        /// <summary>
        /// Read once at construction, so a new dashboard shows the overlay if an earlier request
        /// set the session flag and it was not closed since.
        /// </summary>
        private bool _showHelpOverlay = SessionState.ShouldShowHelpOverlay;
        private bool _hasInternetConnection = true;

        public DashboardOverviewViewModel()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            // The three MessageReceived overloads are chosen by the message type: friend, route
            // list or day list.
            _friendToken = messenger.Subscribe<MessageBase<BusinessFriend>>(MessageReceived);
            _routeToken = messenger.Subscribe<MessageBase<System.Collections.Generic.IList<Route>>>(MessageReceived);
            _norvevexDayToken = messenger.Subscribe<MessageBase<System.Collections.Generic.IList<BusinessNorvevexDay>>>(MessageReceived);
            // Sets both the view-model flag and the session flag, so the overlay also shows on
            // dashboards created later until CloseHelpOverlay clears it.
            _helpOverlayToken = messenger.Subscribe<MessageBase<ShowHelpOverlayRequest>>(message => { ShowHelpOverlay = true; SessionState.ShouldShowHelpOverlay = true; });
            _connectivityManager = Mvx.Resolve<IConnectivityManager>();
            // Any status change only re-raises HasInternetConnection, whose getter reads the
            // current status from FollowerSessionState.
            _connectivityManager.NetworkStatusChangedEvent += ConnectivityManagerOnNetworkStatusChangedEvent;

            // The countdown only moves while the start lies ahead, so no timer is made once the
            // start has happened; TimerFired then stops it when the start arrives.
            if (!NorvevexStarted)
            {
                _timer = new Timer(TimerFired, null, 1000, 1000, false);
            }
        }

        private void ConnectivityManagerOnNetworkStatusChangedEvent(object sender, NetworkStatusEventArgs networkStatusEventArgs)
        {
            RaiseHasInternet();
        }

        /// <summary>
        /// The null check comes before the id check, so a null friend clears the dashboard
        /// whichever participant is followed; a friend with a different id leaves the current one
        /// unchanged.
        /// </summary>
        private void GetSuccessAsyncHandler(BusinessFriend friend)
        {
            if (friend == null)
            {
                //if API returns null friend it means that friend has been removed from database
                FriendObservable = null;
                return;
            }
            
            if (friend.DomainEntity.Id != FollowerSessionState.Instance.FollowedParticipantId)
            {
                //ignore API response, as it does not relate to currently followed participant
               return; 
            }

            // The first matching response creates the observable through the mapper, and later
            // ones copy into the same instance. Because that instance is kept, bindings to its own
            // properties stay attached; the setter is not called, so MessageReceived raises
            // FriendObservable itself afterwards.
            if (FriendObservable == null)
            {
                FriendObservable = Mvx.Resolve<IObjectMapper<DomainFriend, Friend>>().Map(friend.DomainEntity);
            }
            else
            {
                Mvx.Resolve<IObjectMapper<DomainFriend, Friend>>().UpdateDestination(friend.DomainEntity, FriendObservable);
            }
        }

        #region " Presentation "

        public string DayString
        {
            get
            {
                // The "D" format writes the day type's numeric value, so a day type with value 2
                // looks up the text key "Day2String".
                return TextSource.GetText(string.Format("Day{0}String", NorvevexDay.Instance.CurrentNorvevexDayType.ToString("D")));
            }
        }

        public string LastUpdateString
        {
            get
            {
                // The last sync time is converted to local time and formatted as 24-hour hours and
                // minutes, for example 14:05, then inserted into the localized template.
                return string.Format(TextSource.GetText("LastUpdateString"), SessionState.LastSyncDate.ToLocalTime().ToString("HH:mm"));
            }
        }

        public void RaiseLastUpdateString()
        {
            RaisePropertyChanged(() => LastUpdateString);
        }

        public void RaiseHasInternet()
        {
            RaisePropertyChanged(() => HasInternetConnection);
        }

        public ENorvevexDay CurrentNorvevexDay
        {
            get
            {
                return NorvevexDay.Instance.CurrentNorvevexDayType;
            }
        }

        public string ParticipantStatusString
        {
            get
            {
                // With no friend the status text is empty rather than a lookup, because there is
                // no status to read.
                if (FriendObservable == null)
                {
                    return string.Empty;
                }

                // The "G" format writes the enum member's name, so a status named Walking looks up
                // the key "WalkingString".
                return string.Format(TextSource.GetText(string.Format("{0}String", FriendObservable.Status.ToString("G"))));
            }
        }

        public string DistanceWalkedString
        {
            get
            {
                // With no friend, an empty string is put into the template, so the label text
                // still shows with no number.
                return string.Format(TextSource.GetText("DistanceWalkedString"), FriendObservable != null ? FriendObservable.DistanceWalked.ToString() : string.Empty);
            }
        }

        /// <summary>
        /// Setting it raises only FriendObservable; the strings and flags derived from it are
        /// raised by the friend message handler.
        /// </summary>
        public Friend FriendObservable
        {
            get
            {
                return _friendObservable;
            }
            set
            {
                _friendObservable = value;
                RaisePropertyChanged(() => FriendObservable);
            }
        }

        /// <summary>
        /// Reads and writes go through the shared news presentation instance, so a value set here
        /// is what every other reader of that instance sees.
        /// </summary>
        public News NewsObservable
        {
            get
            {
                return NewsPresentation.Instance.LatestNewsObservable;
            }
            set
            {
                NewsPresentation.Instance.LatestNewsObservable = value;
                RaisePropertyChanged(() => NewsObservable);
            }
        }

        /// <summary>
        /// Backed by the shared weather presentation instance in the same way as NewsObservable.
        /// </summary>
        public Weather WeatherObservable
        {
            get
            {
                return WeatherPresentation.Instance.TodaysWeatherObservable;
            }
            set
            {
                WeatherPresentation.Instance.TodaysWeatherObservable = value;
                RaisePropertyChanged(() => WeatherObservable);
            }
        }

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

        public bool ShowHelpOverlay
        {
            get { return _showHelpOverlay; }
            set
            {
                _showHelpOverlay = value;
                RaisePropertyChanged(() => ShowHelpOverlay);
            }
        }

        /// <summary>
        /// The setter writes the started flag on the shared day instance, which the constructor and
        /// TimerFired also read.
        /// </summary>
        public bool NorvevexStarted
        {
            get
            {
                return NorvevexDay.Instance.NorvevexStarted;
            }
            set
            {
                NorvevexDay.Instance.NorvevexStarted = value;
                RaisePropertyChanged(() => NorvevexStarted);
            }
        }

        /// <summary>
        /// Computed from FriendObservable and has no notification of its own; the friend message
        /// handler raises it.
        /// </summary>
        public bool HasFriendAddedToDashboard
        {
            get
            {
                return FriendObservable != null;
            }
        }

        public bool HasInternetConnection
        {
            get
            {
                // Every status other than NotReachable counts as connected.
                return FollowerSessionState.NetworkStatus != ENetworkStatus.NotReachable;
            }
        }

        public string UntilStartTextDays
        {
            get
            {
                // Days and the hours/minutes/seconds part are read from the same value returned by
                // GetNorvevexStartTime, split into two strings for separate layout.
                var timeUntilNorvevexStart = NorvevexDay.Instance.GetNorvevexStartTime();
                // Only the Days part is shown here; for 1 day, 3 hours, 4 minutes and 5 seconds
                // left this shows 1, and the companion property shows 3, 4 and 5.
                return string.Format(TextSource.GetText("UntilStartTextDays"), timeUntilNorvevexStart.Days);
            }
        }

        public string UntilStartTextHoursMinutesSeconds
        {
            get
            {
                // GetNorvevexStartTime is called again on every read, which is what lets the
                // per-second notification show a fresh value.
                var timeUntilNorvevexStart = NorvevexDay.Instance.GetNorvevexStartTime();
                return string.Format(TextSource.GetText("UntilStartTextHoursMinutesSeconds"), timeUntilNorvevexStart.Hours, timeUntilNorvevexStart.Minutes, timeUntilNorvevexStart.Seconds);
            }
        }

        #endregion

        #region " Commands "

        /// <summary>
        /// Each read of a command property builds a new MvxCommand.
        /// </summary>
        public ICommand WeatherOverviewCommand { get { return new MvxCommand(() => { ShowViewModel<WeatherOverviewViewModel>(); }); } }
        public ICommand NewsDetailCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // A news item whose id is 0 is treated as no news to open, as is a null item.
                    if (NewsObservable != null && !NewsObservable.Id.Equals(0))
                    {
                        ShowViewModel<NewsOverviewViewModel>(new { id = NewsObservable.Id });
                    }
                });
            }
        }

        public ICommand SendLbmToFriendCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (FriendObservable != null)
                    {
                        // The friend's id is passed as the navigation parameter named friendId.
                        ShowViewModel<SendLbmViewModel>(new { friendId = FriendObservable.Id });
                    }
                });
            }
        }

        public ICommand FriendDetailCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (FriendObservable != null)
                    {
                        // Same guard and parameter as SendLbmToFriendCommand, opening the friend
                        // detail instead.
                        ShowViewModel<FriendDetailViewModel>(new { friendId = FriendObservable.Id });
                    }
                });
            }
        }
        public ICommand ConfigurationViewCommand { get { return new MvxCommand(() => { ShowViewModel<ConfigurationViewModel>(); }); } }
        public ICommand InformationOverviewCommand { get { return new MvxCommand(() => { ShowViewModel<InformationViewModel>(); }); } }

        public ICommand AddFriendCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Adding is only offered while no friend is shown; once one is present the
                    // command does nothing.
                    if (!HasFriendAddedToDashboard)
                    {
                        ShowViewModel<AddFriendViewModel>();
                    }
                });
            }
        }

        public ICommand NoConnectionDialogCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The dismiss callback is empty, so closing the alert has no further effect.
                    Mvx.Resolve<IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => { }, TextSource.GetText("NoConnectionTitle"));
                });
            }
        }

        public ICommand ShowHelpOverlayCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var messenger = Mvx.Resolve<IMvxMessenger>();
                    // Publishes a request instead of setting the flag directly, so every
                    // subscribed dashboard, this one included, shows the overlay through its
                    // handler.
                    messenger.Publish(new MessageBase<ShowHelpOverlayRequest>(new ShowHelpOverlayRequest(), new ShowHelpOverlayRequest()));
                });
            }
        }

        public ICommand CloseHelpOverlay
        {
            get
            {
                return new MvxCommand(
                    async () =>
                    {
                        // Both flags are cleared before persisting, so the saved session carries
                        // the closed state.
                        ShowHelpOverlay = false;
                        SessionState.ShouldShowHelpOverlay = false;
                        await SessionState.Persist();
                    });
            }
        }

        #endregion

        #region " Methods "

        /// <summary>
        /// The friend is created, updated or cleared first, so the notifications that follow make
        /// bindings read the new state.
        /// </summary>
        private void MessageReceived(MessageBase<BusinessFriend> message)
        {
            GetSuccessAsyncHandler(message.Object);

            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => LastUpdateString);
            RaisePropertyChanged(() => ParticipantStatusString);
            RaisePropertyChanged(() => DistanceWalkedString);
            RaisePropertyChanged(() => ParticipantStatusString);
            RaisePropertyChanged(() => HasFriendAddedToDashboard);
            RaisePropertyChanged(() => FriendObservable);
        }

        /// <summary>
        /// The route list itself is not used; the message only triggers re-reads of the day and
        /// countdown values from the shared day instance.
        /// </summary>
        private void MessageReceived(MessageBase<System.Collections.Generic.IList<Route>> message)
        {
            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => NorvevexStarted);
            RaisePropertyChanged(() => CurrentNorvevexDay);
            RaisePropertyChanged(() => UntilStartTextDays);
            RaisePropertyChanged(() => UntilStartTextHoursMinutesSeconds);
        }

        /// <summary>
        /// Beyond the day values, the friend, if any, is asked to refresh its start block text,
        /// since that depends on the day data.
        /// </summary>
        private void MessageReceived(MessageBase<System.Collections.Generic.IList<BusinessNorvevexDay>> message)
        {
            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => NorvevexStarted);
            RaisePropertyChanged(() => CurrentNorvevexDay);
            if (FriendObservable != null)
            {
                FriendObservable.RaiseStartBlockString();
            }
        }

        /// <summary>
        /// Raised from the timer callback every second; the countdown text is recomputed from
        /// GetNorvevexStartTime on each read.
        /// </summary>
        private void TimerFired(object state)
        {
            // The countdown ends with the start, and its timer with it.
            if (NorvevexStarted)
            {
                // The lines below still run after disposal, so the last tick still refreshes the
                // countdown once.
                _timer.Dispose();
            }

            RaisePropertyChanged(() => UntilStartTextDays);
            RaisePropertyChanged(() => UntilStartTextHoursMinutesSeconds);
        }
        #endregion

    }
}

/*
 * Drives the participant dashboard. It shows the current day, the distance to the next message,
 * the last sync time, the pre-start countdown and help-overlay state, and it offers navigation
 * commands. Most values are read live from shared singletons (NorvevexDay, Participant, News and
 * Weather instances) and session state rather than cached here. The constructor subscribes to
 * participant, route, day, message-list and help-overlay messages. Each handler then raises
 * PropertyChanged for the properties that depend on that data, so bindings re-read the getters. A
 * one-second timer refreshes the countdown until the event starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Message;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using NorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay;
using News = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.News;
using Weather = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.Weather;
using Route = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Route;
using Lbm = Fentavio.WelviTo.Norvevex.Participant.Core.Business.Lbm;
using ParticipantObservable = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Participant;
using NewsObservable = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.News;
using WeatherObservable = Fentavio.WelviTo.Norvevex.Shared.Core.Observable.Weather;


namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    public class DashboardOverviewViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true, so the view treats the dashboard as loading until something outside this
        /// class sets it false.
        /// </summary>
        private bool _isLoading = true;
        private bool _isBusy;
        /// <summary>
        /// MvvmCross messenger subscriptions are weak by default and end when their token is
        /// collected. These readonly fields keep all five subscriptions alive for the lifetime of
        /// the view model.
        /// </summary>
        private readonly MvxSubscriptionToken _participantToken;
        private readonly MvxSubscriptionToken _routeToken;
        private readonly MvxSubscriptionToken _norvevexDayToken;
        private readonly MvxSubscriptionToken _helpOverlayToken;
        private readonly MvxSubscriptionToken _lbmToken;
        /// <summary>
        /// Read once at construction. Later changes come through the help-overlay message or the
        /// CloseHelpOverlay command.
        /// </summary>
        private bool _showHelpOverlay = SessionState.ShouldShowHelpOverlay;
        private Timer _timer;
        private IConnectivityManager _connectivityManager;
        private bool _hasInternetConnection = true;

        public DashboardOverviewViewModel()
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();
            _participantToken = messenger.Subscribe<MessageBase<Business.Participant>>(ParticipantChanged);
            _routeToken = messenger.Subscribe<MessageBase<IList<Route>>>(RouteChanged);
            _norvevexDayToken = messenger.Subscribe<MessageBase<IList<Shared.Core.Business.NorvevexDay>>>(NorvevexDayChanged);
            // Any publisher of this request, including ShowHelpOverlayCommand, turns the overlay
            // on here. It also sets the session flag, but that flag is only persisted when the
            // overlay is closed.
            _helpOverlayToken = messenger.Subscribe<MessageBase<ShowHelpOverlayRequest>>(message =>
            {
                ShowHelpOverlay = true;
                SessionState.ShouldShowHelpOverlay = true;
            });
            _lbmToken = messenger.Subscribe<MessageBase<IList<Lbm>>>(LbmChanged);

            // The countdown timer is created only when the constructor runs before the start. It
            // raises both countdown properties every second, and stops once NorvevexStarted
            // becomes true.
            if (!NorvevexStarted)
                _timer = new Timer(state => {
                    // The dispose happens inside the tick that first sees the start. That tick
                    // still raises both countdown properties once more before the timer stops.
                    if (NorvevexStarted)
                    {
                        _timer.Dispose();
                    }
                    RaisePropertyChanged(() => UntilStartTextDays);
                    RaisePropertyChanged(() => UntilStartTextHoursMinutesSeconds);
                }, null, 1000, 1000, false);
        }

        /// <summary>
        /// Re-raises HasInternetConnection so bindings re-read
        /// ParticipantSessionState.NetworkStatus.
        /// </summary>
        private void ConnectivityManagerOnNetworkStatusChangedEvent(object sender, NetworkStatusEventArgs networkStatusEventArgs)
        {
            RaiseHasInternet();
        }

        #region Properties

        public string DayString
        {
            get
            {
                // The "D" format gives the enum's numeric value, so a day type whose value is 2
                // looks up the text key "Day2String".
                return TextSource.GetText(string.Format("Day{0}String", NorvevexDay.Instance.CurrentNorvevexDayType.ToString("D")));
            }
        }

        /// <summary>
        /// Propagate LastUpdateString
        /// </summary>
        public void RaiseLastUpdateString()
        {
            RaisePropertyChanged(() => LastUpdateString);
        }
        /// <summary>
        /// Propagate HasInternetConnection
        /// </summary>
        public void RaiseHasInternet()
        {
            RaisePropertyChanged(() => HasInternetConnection);
        }

        public string LastUpdateString
        {
            get
            {
                // LastSyncDate is converted to local time and shown as 24-hour hours and minutes,
                // inserted into the localized format text.
                return String.Format(TextSource.GetText("LastUpdateString"), SessionState.LastSyncDate.ToLocalTime().ToString("HH:mm"));
            }
        }

        public ENorvevexDay CurrentNorvevexDay
        {
            get
            {
                return NorvevexDay.Instance.CurrentNorvevexDayType;
            }
        }

        public string DistanceToNextLbmString
        {
            get
            {
                // The getter returns -1 when there is no participant entity, or when no message
                // of the current day lies at or beyond the walked kilometre. The string shows
                // "0.0" for that case and an unpadded integer otherwise.
                if (DistanceToNextLbm == -1)
                {
                    // DistanceToNextLbm is evaluated once for this test and again below for the
                    // text, and each call re-queries all messages.
                    return "0.0";
                }
                return DistanceToNextLbm.ToString();
            }
        }

        public int DistanceToNextLbm
        {
            get
            {
                // The participant wrapper itself is dereferenced without a check. Only its
                // DomainEntity is tested for null.
                var participant = Business.Participant.Get();
                if (participant.DomainEntity != null)
                {
                    var allLbms = Lbm.GetAll();
                    // Only messages of the current day at or past the walked distance count, ordered
                    // by KmFromStart, so the first one is the nearest ahead. A message at exactly
                    // the walked kilometre gives 0.
                    var filteredLbms =
                        allLbms
                        .Where(x => x.DomainEntity.KmFromStart >= (participant.DomainEntity.DistanceWalked / 1000) && x.DomainEntity.NorvevexDay == CurrentNorvevexDay)
                        .OrderBy(y => y.DomainEntity.KmFromStart).ToList();

                    if (filteredLbms.Any())
                    {
                        // The getter returns an int, so this subtraction is integral, and
                        // DistanceWalked / 1000 truncates. For example, DistanceWalked 12750 gives
                        // 12, and a message at KmFromStart 15 gives a distance of 3.
                        var distance = filteredLbms.FirstOrDefault().DomainEntity.KmFromStart -
                                       (participant.DomainEntity.DistanceWalked / 1000);
                        return distance;
                    }
                    return -1;
                }
                return -1;
            }
        }

        public ParticipantObservable ParticipantObservable
        {
            get { return Presentation.Participant.Instance.ParticipantObservable; }
            // Replacing the participant also changes the distance and last-update texts, so those
            // are raised together with the property itself.
            set
            {
                Presentation.Participant.Instance.ParticipantObservable = value;
                RaisePropertyChanged(() => ParticipantObservable);
                RaisePropertyChanged(() => DistanceToNextLbmString);
                RaisePropertyChanged(() => LastUpdateString);
            }
        }

        public NewsObservable NewsObservable
        {
            get { return News.Instance.LatestNewsObservable; }
            // The setter writes through to the shared News singleton, so every view model reading
            // LatestNewsObservable sees the new value.
            set
            {
                News.Instance.LatestNewsObservable = value; 
                RaisePropertyChanged(() => NewsObservable);
            }
        }

        public WeatherObservable WeatherObservable
        {
            get { return Weather.Instance.TodaysWeatherObservable; }
            // Like NewsObservable, this stores into the shared Weather singleton rather than a
            // local field.
            set
            {
                Weather.Instance.TodaysWeatherObservable = value;
                RaisePropertyChanged(() => WeatherObservable);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged(() => IsLoading); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; RaisePropertyChanged(() => IsBusy);  }
        }

        public bool ShowHelpOverlay
        {
            get { return _showHelpOverlay; }
            set { _showHelpOverlay = value; RaisePropertyChanged(() => ShowHelpOverlay);  }
        }

        /// <summary>
        /// Setting this writes to the shared NorvevexDay singleton. The constructor's timer and its
        /// countdown read the same flag.
        /// </summary>
        public bool NorvevexStarted
        {
            get { return NorvevexDay.Instance.NorvevexStarted; }
            set
            {
                NorvevexDay.Instance.NorvevexStarted = value; RaisePropertyChanged(() => NorvevexStarted);
            }
        }
        public bool ParticipantStarted
        {
            // This property has no own notification source. ParticipantChanged, RouteChanged and
            // NorvevexDayChanged raise it.
            get { return Presentation.Participant.Instance.ParticipantObservable.HasStarted; }
        }

        public bool HasInternetConnection
        {
            // Every status other than NotReachable counts as connected.
            get { return ParticipantSessionState.NetworkStatus != ENetworkStatus.NotReachable; }
        }
 

        public string UntilStartTextDays
        {
            get
            {
                // Both countdown properties call GetNorvevexStartTime separately. A tick that falls
                // between the two calls can show the days and the hours-minutes-seconds from
                // different moments.
                var norvevexStartTime = NorvevexDay.Instance.GetNorvevexStartTime();
                return String.Format(TextSource.GetText("UntilStartTextDays"),
                    norvevexStartTime.Days);
            }
        }

        public string UntilStartTextHoursMinutesSeconds
        {
            get
            {
                // This getter calls GetNorvevexStartTime again instead of sharing the value read
                // by UntilStartTextDays.
                var norvevexStartTime = NorvevexDay.Instance.GetNorvevexStartTime();
                return String.Format(TextSource.GetText("UntilStartTextHoursMinutesSeconds"),
                    norvevexStartTime.Hours, norvevexStartTime.Minutes, norvevexStartTime.Seconds);
            }
        }

        #endregion

        #region Commands

        public ICommand WeatherOverviewCommand
        {
            // Each read of a command property builds a new MvxCommand. The commands hold no state,
            // so this only affects identity.
            get { return new MvxCommand(() => ShowViewModel<WeatherOverviewViewModel>()); }
        }

        public ICommand DashboardExtendedCommand
        {
            get { return new MvxCommand(() => ShowViewModel<DashboardExtendedOverviewViewModel>()); }
        }

        public ICommand NewsDetailCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Navigation happens only when there is a latest news item with a non-zero Id.
                    // That Id is passed to NewsOverviewViewModel as the "id" navigation parameter.
                    if (NewsObservable != null && NewsObservable.Id != 0)
                        ShowViewModel<NewsOverviewViewModel>(new { id = NewsObservable.Id });
                });
            }
        }

        public ICommand LbmOverviewCommand
        {
            get { return new MvxCommand(() => ShowViewModel<LbmOverviewViewModel>()); }
        }

        public ICommand ConfigurationViewCommand
        {
            get { return new MvxCommand(() => ShowViewModel<ConfigurationViewModel>()); }
        }

        public ICommand InformationOverviewCommand
        {
            get { return new MvxCommand(() => ShowViewModel<InformationViewModel>()); }
        }

        public ICommand NoConnectionDialogCommand
        {
            get
            {
                // The alert is shown with an empty-bodied callback and an empty string as its last
                // argument.
                return new MvxCommand(() => { Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("NoConnectionMessage"), () => {}, string.Empty);});
            }
        }


        public void ShowNoLocationProviderAlert()
        {
            // The alert request goes through the main-thread dispatcher, so this method can be
            // called from a background thread, for example a location callback.
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => Mvx.Resolve<MvvmCross.Plugins.AlertDialog.IAlertDialog>().ShowAlert(TextSource.GetText("NoLocationProvider"), () => { }, string.Empty));
        }


        public ICommand ShowHelpOverlayCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The command does not change state itself. It publishes the request, and the
                    // constructor's subscription sets the overlay and the session flag when the
                    // message arrives.
                    Mvx.Resolve<IMvxMessenger>()
                        .Publish(new MessageBase<ShowHelpOverlayRequest>(new ShowHelpOverlayRequest(), new ShowHelpOverlayRequest()));
                });
            }
        }

        public ICommand CloseHelpOverlay
        {
            get
            {
                return new MvxCommand(
                    async () => {
                        // Both flags are cleared before the await, so the overlay hides at once
                        // and Persist stores the cleared value. The async lambda runs as a
                        // fire-and-forget action inside MvxCommand.
                        ShowHelpOverlay = false;
                        SessionState.ShouldShowHelpOverlay = false;
                        await SessionState.Persist();
                    }
                );
            }
        }
        #endregion

        #region Data handling

        /// <summary>
        /// A participant update changes the walked distance, sync time and start state. The day
        /// text is raised as well.
        /// </summary>
        private void ParticipantChanged(MessageBase<Business.Participant> message)
        {
            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => LastUpdateString);
            RaisePropertyChanged(() => DistanceToNextLbmString);
            RaisePropertyChanged(() => ParticipantObservable);
            RaisePropertyChanged(() => ParticipantStarted);
        }

        /// <summary>
        /// Route data affects the start state, the current day and the countdown, so all of these
        /// are raised along with the distance.
        /// </summary>
        private void RouteChanged(MessageBase<IList<Route>> message)
        {
            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => NorvevexStarted);
            RaisePropertyChanged(() => ParticipantStarted);
            RaisePropertyChanged(() => CurrentNorvevexDay);
            RaisePropertyChanged(() => DistanceToNextLbmString);
            RaisePropertyChanged(() => UntilStartTextDays);
            RaisePropertyChanged(() => UntilStartTextHoursMinutesSeconds);
        }

        private void NorvevexDayChanged(MessageBase<IList<Shared.Core.Business.NorvevexDay>> message)
        {
            RaisePropertyChanged(() => DayString);
            RaisePropertyChanged(() => NorvevexStarted);
            RaisePropertyChanged(() => ParticipantStarted);
            RaisePropertyChanged(() => CurrentNorvevexDay);
            RaisePropertyChanged(() => DistanceToNextLbmString);

            // Besides the dashboard properties, the participant observable is asked to refresh its
            // start-block text, which depends on the day data.
            ParticipantObservable.RaiseStartBlockString();
        }

        private void LbmChanged(MessageBase<IList<Lbm>> message)
        {
            // A new message list can change which message is nearest ahead, so only the distance
            // text needs refreshing.
            RaisePropertyChanged(() => DistanceToNextLbmString);
        }
        #endregion
    }
}

using Cirrious.MvvmCross.ViewModels;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Norvevex.Shared.Core;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Melrivan.Uncommon.Net;
using Cirrious.CrossCore;
using Melrivan.Uncommon.Security;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Acr.MvvmCross.Plugins.DeviceInfo;
using Xamarin;
using Fentavio.WelviTo.Norvevex.Participant.Core.Business;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using CmsFile = Fentavio.WelviTo.Fma.Mvx.Business.CmsFile;
using News = Fentavio.WelviTo.Norvevex.Shared.Core.Business.News;
using Weather = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Weather;
using RouteInformation = Fentavio.WelviTo.Norvevex.Shared.Core.Business.RouteInformation;
using Friend = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels
{
    /// <summary>
    /// MainViewModel
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        #region Constants

        /// <summary>
        /// The version
        /// </summary>
        private const string Version = "1.0";

        /// <summary>
        /// The platform
        /// </summary>
        private const string Platform = "Any";

        /// <summary>
        /// The CmsInstance
        /// </summary>
        private const string CmsInstance = "Norvevex";

        #endregion

        #region Private Fields

        /// <summary>
        /// The _dashboard overview
        /// </summary>
        private DashboardOverviewViewModel _dashboardOverview;

        /// <summary>
        /// The _routeOverview
        /// </summary>
        private RouteOverviewViewModel _routeOverview;

        /// <summary>
        /// The _friendOverview
        /// </summary>
        private FriendOverviewViewModel _friendOverview;

        /// <summary>
        /// The _status overview
        /// </summary>
        private StatusOverviewViewModel _statusOverview;
        
        /// <summary>
        /// The _alert overview
        /// </summary>
        private AlertOverviewViewModel _alertOverview;

        /// <summary>
        /// The _is syncing flag
        /// </summary>
        private bool _isSyncing;
        /// <summary>
        /// The _is objects syncing flag
        /// </summary>
        private bool _isObjectsSyncing;

        /// <summary>
        /// Check if we are doing a manualsync
        /// </summary>
        private bool _manualSync;

        #endregion


        private int _loadingNumber = 1;

        private Fentavio.WelviTo.Norvevex.Shared.Core.Utils.Timer _syncTimer;

        private bool _reInit = true;

        private IConnectivityManager _connectivityManager;
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel" /> class.
        /// </summary>
        public MainViewModel()
        {
            // The field is always null in a new instance, so every view model creates its own
            // timer.
            if (_syncTimer == null)
            {
                // The first partial sync runs 10 minutes after construction and then every 10
                // minutes after that. For example, with 10 * 60 * 1000 = 600000 ms, a view created
                // at 12:00 syncs at 12:10, 12:20 and so on.
                const int TimerMiliSeconds = 10 * 60 * 1000; // 10 minutes
                _syncTimer = new Fentavio.WelviTo.Norvevex.Shared.Core.Utils.Timer(
                    (state) =>
                        {
                            // The task is not awaited. The day update runs at once, without
                            // waiting for the sync.
                            this.PartialSync().ConfigureAwait(false);
                            Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay.Instance.UpdateCurrentNorvevexDay();
                        },
                        null,
                        TimerMiliSeconds,
                        TimerMiliSeconds,
                        false);
            }

            // Both flags start true so that the loading view shows and partial syncs are refused
            // until initialisation or a sync callback clears them.
            this.IsSyncing = true;
            this.IsObjectsSyncing = true;
            this.DashboardOverview = new DashboardOverviewViewModel();
            this.RouteOverview = new RouteOverviewViewModel();
            this.FriendOverview = new FriendOverviewViewModel();
            this.StatusOverview = new StatusOverviewViewModel();
            this.AlertOverview = new AlertOverviewViewModel();

            // The static subscription keeps this instance reachable for as long as the sync
            // service lives. Each started sync item moves the loading counter on by one.
            NorvevexSyncService.StartedSyncingNextItemAsyncCallback += IncreaseLoadingNumber;
            // Storage loading and the network sync run in the background, so the constructor
            // returns before any data is loaded; a load that throws clears the sync flags set
            // above, so later syncs can run.
            this.InitializeStorage().ContinueWith(task =>
            {
                this.IsSyncing = false;
                this.IsObjectsSyncing = false;
            }, TaskContinuationOptions.OnlyOnFaulted);


            _connectivityManager = Mvx.Resolve<IConnectivityManager>();
            _connectivityManager.NetworkStatusChangedEvent += ConnectivityManagerOnNetworkStatusChangedEvent;
            // The handler is attached before Start so that the first status report is not missed.
            _connectivityManager.Start(string.Empty);

            var deviceId = Mvx.Resolve<IDeviceInfoService>().DeviceId;
            Insights.Identify(deviceId, "name", ParticipantSessionState.Instance.RegisteredParticipant);
            Insights.Track("MainViewModel");
        }

        private void IncreaseLoadingNumber()
        {
            // The counter is shown as "n of 10" in LoadingAmmount. It is not capped, so more than
            // nine increments show a number above 10.
            _loadingNumber++;
            this.RaisePropertyChanged(() => LoadingAmmount);
        }

        /// <summary>
        /// Will execute when the network status has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectivityManagerOnNetworkStatusChangedEvent(object sender, NetworkStatusEventArgs e)
        {
            //Check if we are not syncing and we need to update the data
            if (!IsSyncing && ParticipantSessionState.NetworkStatus != ENetworkStatus.Reachable && e.Status == ENetworkStatus.Reachable)
            {
                // A reconnect triggers a sync only when the last full sync is over five
                // minutes old. For example, a sync at 12:00 with a reconnect at 12:04 is skipped,
                // while a reconnect at 12:06 syncs.
                if (SessionState.LastSyncDate < DateTime.UtcNow.Subtract(new TimeSpan(0, 5, 0)))
                {
                    this.PartialSync().ConfigureAwait(false);
                    Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay.Instance.UpdateCurrentNorvevexDay();
                }
            }

            // The status is stored after the check above, because the check compares against the
            // previous status to detect a change to Reachable.
            ParticipantSessionState.NetworkStatus = e.Status;
            DashboardOverview.RaiseHasInternet();

        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Async method for initializing the storage.
        /// </summary>
        /// <returns>
        /// Awaitable Task.
        /// </returns>
        private async Task InitializeStorage()
        {
            this._loadingNumber = 1;
            await CmsFile.Refresh().ConfigureAwait(false);
            // The day presenter has to be set up before the day refresh and released by WaitForCde
            // only after the route refresh, so the two refreshes sit inside that bracket.
            Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay.Instance.MakeSureCdeIsInitialized();
            await Fentavio.WelviTo.Norvevex.Shared.Core.Business.NorvevexDay.RefreshInitRefesh().ConfigureAwait(false);
            // Every sync-scoped store below reads the route and day data, so this refresh must
            // finish before the parallel loads start.
            await Route.RefreshInitRefesh().ConfigureAwait(false);
            Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay.Instance.WaitForCde();

            // These are local loads of stored data, run in parallel so the views can fill before
            // any network sync. Participant.GetAsync is listed twice, so it runs twice.
            await Task.WhenAll(
                StartBlock.GetAllAsync(),
                Business.Participant.GetAsync(),
                News.GetAllAsync(),
                Weather.GetAllAsync(),
                Lbm.GetAllAsync(),
                RouteInformation.GetAllAsync(),
                History.GetAllAsync(),
                Route.GetAllAsync(),
                Friend.GetAllAsync(),
                Business.Participant.GetAsync(),
                Alert.GetAsync()
                ).ConfigureAwait(false);

            this.IncreaseLoadingNumber();

            // A LastSyncDate of DateTime.MinValue means no full sync has ever succeeded. Only with
            // earlier data stored can the object loading indicator be cleared before the network
            // sync finishes.
            if (SessionState.LastSyncDate != DateTime.MinValue)
            {
                this.IsObjectsSyncing = false;
            }
            
            // When SetInitTask leaves InitTask null, Reinit is used instead to start the socket.
            // The await below would throw on a null task, and the catch would swallow that too.
            NorvevexSocket.SetInitTask();
            if (NorvevexSocket.InitTask == null)
            {
                NorvevexSocket.Reinit();
            }
            // A socket that fails to connect must not stop startup. The CMS sync below still runs
            // and does its own socket check.
            try
            {
                await NorvevexSocket
                .InitTask.ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // This runs last, so the CMS version lookup and the first full sync start only after
            // the local data and socket setup have been tried.
            await InitializeCmsSync().ConfigureAwait(false);
        }

        /// <summary>
        /// Async method for a partial sync.
        /// </summary>
        /// <returns>
        /// Awaitable Task.
        /// </returns>
        public async Task PartialSync()
        {
            // This is the re-entry guard for the timer, network-change and manual paths. Because
            // IsSyncing is set in the constructor and cleared only by sync callbacks or the end of
            // a sync, partial syncs are skipped until the first sync has settled.
            if (this.IsSyncing)
            {
                return;
            }

            this.IsSyncing = true;
            try
            {
                // This mirrors InitializeCmsSync for the case where that first initialisation
                // never completed. The SyncService handlers are added only here or there, and only
                // while CmsServiceInfo is uninitialised, so each one is attached at most once per
                // successful initialisation.
                if (!CmsServiceInfo.IsInitialized)
                {
                    CmsServiceInfo.InitializeDefault(
                        NorvevexConstants.VersionServiceUrl,
                        Version,
                        Platform,
                        CmsInstance,
                        Mvx.Resolve<ISecurityContext>());

                    await CmsServiceInfo
                            .Default.RetrieveVersionInfo().ConfigureAwait(false);

                    SyncService.SyncStartedAsyncCallback += progress => this.IsSyncing = true;
                    SyncService.SyncObjectsSuccessAsyncCallback += () => this.SyncSuccessAsyncHandler(null);
                    SyncService.SyncSuccessAsyncCallback += this.SyncSuccessAsyncHandler;
                    SyncService.SyncErrorAsyncCallback += (result, ex) =>
                    {
                        this.IsSyncing = false;
                        this.IsObjectsSyncing = false;
                    };
                    SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();

                    if (!NorvevexSocket.IsInitialized())
                    {
                        NorvevexSocket.SetInitTask();
                        await NorvevexSocket
                            .InitTask.ConfigureAwait(false);
                    }
                }

                //Dont with TaskHelper.FireAndForget since we need to wait for the sync!
                await this.ProcessPartialSync().ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            // Once offline, the participant and friend data are derived locally in place of the
            // socket updates. This runs even when the sync threw.
            if (ParticipantSessionState.NetworkStatus == ENetworkStatus.NotReachable)
            {
                await Business.Participant.ImproveParticipantLocally().ConfigureAwait(false);
                await Friend.ImproveMattiesLocally().ConfigureAwait(false);
            }

            // This is reached whether or not the sync succeeded, so the busy flags and the
            // manual-sync text state always reset and the next partial sync is not blocked.
            this.IsSyncing = false;
            this.IsObjectsSyncing = false;
            this._manualSync = false;
        }

        /// <summary>
        /// Async method for a partial sync.
        /// </summary>
        /// <returns>
        /// Awaitable Task.
        /// </returns>
        private async Task ProcessPartialSync()
        {
            if (!NorvevexSocket.IsInitialized())
            {
                NorvevexSocket.SetInitTask();

                await NorvevexSocket
                    .InitTask.ConfigureAwait(false);
            }


            // These four updates are started and not awaited, so the date stamp and the sync
            // service below run without waiting for their results. InitializeCmsSync awaits the
            // same calls.
            Route.UpdateFromService().ConfigureAwait(false);
            Lbm.UpdateFromBackend().ConfigureAwait(false);
            Business.Participant.UpdateParticipantFromSocket().ConfigureAwait(false);
            Friend.UpdateFriendsFromSocket().ConfigureAwait(false);
            this.IncreaseLoadingNumber();



            // The date is set and persisted before the sync service runs, so a failure there still
            // counts as a partial sync for the dashboard.
            SessionState.LastPartialSyncDate = DateTime.UtcNow;
            this.RaisePropertyChanged(() => this.LastPartialSyncDate);
            this.RaisePropertyChanged(() => this.LastPartialSyncDateAsString);
            await SessionState.Persist().ConfigureAwait(false);
            await Mvx.Resolve<INorvevexSyncService>().ProcessPartialSync().ConfigureAwait(false);
        }

        /// <summary>
        /// Async method for a sync.
        /// </summary>
        /// <returns>
        /// Awaitable Task.
        /// </returns>
        public async Task InitializeCmsSync()
        {
            // The request helper needs the security context before any CMS request is made.
            UncommonRequestHelper.SecurityContext = Mvx.Resolve<ISecurityContext>();
            if (!CmsServiceInfo.IsInitialized)
            {
                CmsServiceInfo.InitializeDefault(
                    NorvevexConstants.VersionServiceUrl,
                    Version,
                    Platform,
                    CmsInstance,
                    Mvx.Resolve<ISecurityContext>());

                try
                {
                    await CmsServiceInfo
                        .Default.RetrieveVersionInfo().ConfigureAwait(false);

                    // Sync progress reaches this view model only through these static callbacks.
                    // Error results clear both busy flags so that PartialSync can run again.
                    SyncService.SyncStartedAsyncCallback += progress => this.IsSyncing = true;
                    SyncService.SyncObjectsSuccessAsyncCallback += () => this.SyncSuccessAsyncHandler(null);
                    SyncService.SyncSuccessAsyncCallback += this.SyncSuccessAsyncHandler;
                    SyncService.SyncErrorAsyncCallback += (result, ex) =>
                    {
                        this.IsSyncing = false;
                        this.IsObjectsSyncing = false;
                    };
                    SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();

                    if (!NorvevexSocket.IsInitialized())
                    {
                        NorvevexSocket.SetInitTask();
                        await NorvevexSocket
                            .InitTask.ConfigureAwait(false);
                    }

                    // On first sync these updates are awaited together, so the full ProcessSync
                    // starts only after route, backend, participant and friend data have returned.
                    await Task.WhenAll(
                        Route.UpdateFromService(),
                        Lbm.UpdateFromBackend(),
                        Business.Participant.UpdateParticipantFromSocket(),
                        Friend.UpdateFriendsFromSocket()
                        ).ConfigureAwait(false);

                    this.IncreaseLoadingNumber();

                    await Mvx.Resolve<INorvevexSyncService>().ProcessSync().ConfigureAwait(false);

                    SessionState.LastPartialSyncDate = DateTime.UtcNow;
                    this.RaisePropertyChanged(() => this.LastPartialSyncDate);
                    this.RaisePropertyChanged(() => this.LastPartialSyncDateAsString);
                    //Save the lastupdatedate in the session
                    await SessionState.Persist().ConfigureAwait(false);
                }
                catch (UncommonRequestException)
                {
                    //Re-Init on the start of the app
                    if (_reInit)
                    {
                        // The retry happens once per view-model lifetime. The flag is cleared
                        // before retrying, so a second failure does not loop. The one-second wait
                        // blocks the calling thread, and the retry is not awaited.
                        _reInit = false;
                        System.Threading.Tasks.Task.Delay(1000).Wait();
                        this.InitializeCmsSync().ConfigureAwait(false);
                    }

                    // The flags are cleared even while the retry is still running, so a partial
                    // sync may start alongside it.
                    this.IsSyncing = false;
                    this.IsObjectsSyncing = false;
                }

                if (ParticipantSessionState.NetworkStatus == ENetworkStatus.NotReachable)
                {
                    await Business.Participant.ImproveParticipantLocally().ConfigureAwait(false);
                    await Friend.ImproveMattiesLocally().ConfigureAwait(false);
                }
            }
            else
            {
                // Set up by an earlier main screen of this process: a partial sync loads this one
                // and clears the flags set in the constructor.
                this.IsSyncing = false;
                await this.PartialSync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sync success event handler.
        /// </summary>
        /// <param name="syncProgress">
        /// The progress of the current synchronization.
        /// </param>
        /// <remarks>
        /// <para>
        /// This method handles the SyncSuccessAsyncCallback from the SyncService.
        /// </para>
        /// </remarks>
        private void SyncSuccessAsyncHandler(SyncProgress syncProgress)
        {
            /* Refresh all data since sync has succeeded. */
            CmsFile.Refresh();

            this.IsSyncing = false;
            this.IsObjectsSyncing = false;
            // Setting LastSyncDate away from DateTime.MinValue moves the loading texts from the
            // first-run wording to the local wording. Subtracting a zero TimeSpan leaves the value
            // unchanged.
            SessionState.LastSyncDate = DateTime.UtcNow.Subtract(new TimeSpan(0, 0, 0));
            // The persist is waited on synchronously because this handler returns void, and it
            // blocks the thread that raised the callback.
            SessionState.Persist().Wait();

            if (ParticipantSessionState.NetworkStatus == ENetworkStatus.NotReachable)
            {
                // A successful sync proves the device has a connection, so a NotReachable status is
                // raised to ReachableViaCarrierDataNetwork. Reachable is not assumed, because the
                // reconnect check in the network handler depends on a real transition to Reachable.
                ParticipantSessionState.NetworkStatus = ENetworkStatus.ReachableViaCarrierDataNetwork;

                DashboardOverview.RaiseHasInternet();
            }

            DashboardOverview.RaiseLastUpdateString();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Binding for the syncing property.
        /// </summary>
        /// <value>
        /// Returns true when dashboard is syncing.
        /// </value>
        public bool IsSyncing
        {
            get
            {
                return this._isSyncing;
            }

            set
            {
                this._isSyncing = value;
                this.RaisePropertyChanged(() => this.IsSyncing);
            }
        }

        /// <summary>
        /// Binding for the objects sync property.
        /// </summary>
        /// <value>
        /// Returns true when dashboard objects are syncing.
        /// </value>
        public bool IsObjectsSyncing
        {
            get
            {
                return this._isObjectsSyncing;
            }

            set
            {
                this._isObjectsSyncing = value;
                this.RaisePropertyChanged(() => this.IsObjectsSyncing);
            }
        }

        /// <summary>
        /// Binding for partial sync date.
        /// </summary>
        /// <value>
        /// Last time of isyncing.
        /// </value> 
        public DateTime LastPartialSyncDate
        {
            get
            {
                return SessionState.LastPartialSyncDate;
            }

            set
            {
                SessionState.LastPartialSyncDate = value;
                this.RaisePropertyChanged(() => this.LastPartialSyncDate);
                this.RaisePropertyChanged(() => this.LastPartialSyncDateAsString);
            }
        }

        /// <summary>
        /// Binding for partial sync date.
        /// </summary>
        /// <value>
        /// Last time of isyncing.
        /// </value> 
        public string LastPartialSyncDateAsString
        {
            get
            {
                // The "D" format is a long date with no time part, so partial syncs on the same
                // day show the same text.
                return SessionState.LastPartialSyncDate.ToLocalTime().ToString("D");
            }
        }

        /// <summary>
        /// Binding for dashboard overview.
        /// </summary>
        /// <value>
        /// Instance of DashboardOverview view model.
        /// </value>
        public DashboardOverviewViewModel DashboardOverview
        {
            get
            {
                return this._dashboardOverview;
            }

            set
            {
                this._dashboardOverview = value;
                this.RaisePropertyChanged(() => this.DashboardOverview);
            }
        }

        /// <summary>
        /// Binding for route overview.
        /// </summary>
        /// <value>
        /// Instance of RouteOverview viewmodel.
        /// </value>
        public RouteOverviewViewModel RouteOverview
        {
            get
            {
                return this._routeOverview;
            }

            set
            {
                this._routeOverview = value;
                this.RaisePropertyChanged(() => this.RouteOverview);
            }
        }

        /// <summary>
        /// Binding for friends overview.
        /// </summary>
        /// <value>
        /// Instance of FriendOverview viewmodel.
        /// </value>
        public FriendOverviewViewModel FriendOverview
        {
            get
            {
                return this._friendOverview;
            }

            set
            {
                this._friendOverview = value;
                this.RaisePropertyChanged(() => this.FriendOverview);
            }
        }

        /// <summary>
        /// Binding for status overview.
        /// </summary>
        /// <value>
        /// Instance of Status overview viewmodel.
        /// </value>
        public StatusOverviewViewModel StatusOverview
        {
            get
            {
                return this._statusOverview;
            }

            set
            {
                this._statusOverview = value;
                this.RaisePropertyChanged(() => this.StatusOverview);
            }
        }

        /// <summary>
        /// Binding for alert overview.
        /// </summary>
        public AlertOverviewViewModel AlertOverview
        {
            get
            {
                return this._alertOverview;
            }

            set
            {
                this._alertOverview = value;
                this.RaisePropertyChanged(() => this.AlertOverview);
            }
        }

        /// <summary>
        /// Gets the information overview command.
        /// </summary>
        /// <value>
        /// The information overview command.
        /// </value>
        public ICommand InformationOverviewCommand
        {
            get
            {
                return new MvxCommand(() => this.ShowViewModel<InformationViewModel>());
            }
        }

        /// <summary>
        /// Gets the configuration command.
        /// </summary>
        /// <value>
        /// The configuration command.
        /// </value>
        public ICommand ConfigurationCommand
        {
            get
            {
                return new MvxCommand(() => this.ShowViewModel<ConfigurationViewModel>());
            }
        }

        public ICommand ManualRefreshCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Insights.Track("ManualRefreshCommand");
                    // The counter is reset so the progress starts again at 1 of 10. Change events
                    // are raised so the texts switch to the manual wording right away.
                    this._loadingNumber = 1;
                    this.IsObjectsSyncing = true;
                    this._manualSync = true;
                    this.RaisePropertyChanged(() => this.LoadingAmmount);
                    this.RaisePropertyChanged(() => this.LoadingText);
                    this.RaisePropertyChanged(() => this.LoadingRetrieved);
                    // If a sync is already running, PartialSync returns at once and _manualSync
                    // stays set until that sync finishes.
                    this.PartialSync().ConfigureAwait(false);
                });
            }
        }

        public String LoadingText
        {
            get
            {
                // The manual wording applies only after a completed full sync, while objects are
                // syncing on a user refresh. After a completed sync the local wording is used, and
                // before any sync the first-run wording is used.
                if (SessionState.LastSyncDate != DateTime.MinValue && this.IsObjectsSyncing && this._manualSync)
                {
                    return this.TextSource.GetText("LoadingManual");
                }
                else if (SessionState.LastSyncDate != DateTime.MinValue)
                {
                    return this.TextSource.GetText("LoadingLocal");
                }
                return this.TextSource.GetText("LoadingFirst");

            }
        }

        public String LoadingAmmount
        {
            get
            {
                if (SessionState.LastSyncDate != DateTime.MinValue && this.IsObjectsSyncing && this._manualSync)
                {
                    // The total of 10 is fixed. It is not counted from the sync steps.
                    return String.Format(this.TextSource.GetText("LoadingItems"), this._loadingNumber, "10");
                }
                else if (SessionState.LastSyncDate != DateTime.MinValue)
                {
                    return String.Empty;
                }
                return String.Format(this.TextSource.GetText("LoadingItems"), this._loadingNumber, "10");

            }
        }

        public String LoadingRetrieved
        {
            get
            {
                // The retrieved text shows on the first run or during a manual refresh. These are
                // the same cases in which LoadingAmmount shows a count.
                if (SessionState.LastSyncDate == DateTime.MinValue || (SessionState.LastSyncDate != DateTime.MinValue && this.IsObjectsSyncing && this._manualSync))
                {
                    return this.TextSource.GetText("LoadingRetreived");
                }
                return String.Empty;
            }
        }

        #endregion
    }
}

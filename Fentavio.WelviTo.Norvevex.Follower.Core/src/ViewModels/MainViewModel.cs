/*
 * Drives the follower app's main screen. It loads local and server data on start-up, keeps it
 * fresh with partial syncs, and exposes sync state and loading texts for binding. The constructor
 * sets both sync flags and starts InitializeStorage without awaiting it. InitializeStorage loads
 * local data, starts the socket, then calls InitializeCmsSync, which runs either a full sync or a
 * partial sync. Later partial syncs come from a repeating timer, from network changes, or from the
 * manual refresh command. IsSyncing makes any overlapping PartialSync call return early, and
 * SessionState and FollowerSessionState hold the sync dates, network status and followed
 * participant that all of these paths share.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Fentavio.WelviTo.Norvevex.Follower.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Utils;
using Fentavio.WelviTo.Norvevex.Shared.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Cms;
using Fentavio.WelviTo.Fma.Mvx.Net;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Melrivan.Uncommon.Net;
using Melrivan.Uncommon.Security;
using FriendBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Friend;
using RouteBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Route;
using StartBlockBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.StartBlock;
using NewsBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.News;
using NorvevexDayBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.NorvevexDay;
using WeatherBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Weather;
using RouteInformationBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.RouteInformation;
using AlertBusiness = Fentavio.WelviTo.Norvevex.Shared.Core.Business.Alert;
using NorvevexDay = Fentavio.WelviTo.Norvevex.Shared.Core.Presentation.NorvevexDay;
using CmsFile = Fentavio.WelviTo.Fma.Mvx.Business.CmsFile;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// Passed with the version service URL to CmsServiceInfo.InitializeDefault, both in
        /// PartialSync and in InitializeCmsSync.
        /// </summary>
        private const string Version = "1.0";
        private const string Platform = "Any";
        private const string CmsInstance = "Norvevex";

        private DashboardOverviewViewModel _dashboardOverview;
        private RouteOverviewViewModel _routeOverview;
        private FriendOverviewViewModel _friendOverview;
        private AlertOverviewViewModel _alertOverview;

        /// <summary>
        /// Variable that indicates if the app is synching.
        /// </summary>
        private bool _isSyncing;

        /// <summary>
        /// Set during the first load and manual refresh, and cleared by sync success, sync error or
        /// the end of PartialSync; the three loading texts read it to pick their case.
        /// </summary>
        private bool _isObjectsSyncing;

        /// <summary>
        /// Set only by ManualRefreshCommand and cleared at the end of a PartialSync that actually
        /// runs; it selects the manual-refresh loading texts.
        /// </summary>
        private bool _manualSync;

        /// <summary>
        /// Timer used to do another PARTIAL sync.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// API to get the connection information.
        /// </summary>
        private IConnectivityManager _connectivityManager;

        #endregion

        public MainViewModel()
        {
            if (_timer == null)
            {
                // 600000 is passed for both timing arguments of the timer. Each tick starts a
                // partial sync without awaiting it, so UpdateCurrentNorvevexDay runs while that
                // sync is still in progress.
                const int timer = 600000;
                _timer = new Timer(state =>
                {
                    PartialSync().ConfigureAwait(false);
                    NorvevexDay.Instance.UpdateCurrentNorvevexDay();
                }, null, timer, timer, false);
            }

            // Both flags are raised before loading starts, so a timer tick or network change
            // during the initial load returns early from PartialSync instead of overlapping it.
            IsSyncing = true;
            IsObjectsSyncing = true;

            #region ViewModels

            DashboardOverview = new DashboardOverviewViewModel();
            RouteOverview = new RouteOverviewViewModel();
            FriendOverview = new FriendOverviewViewModel();
            AlertOverview = new AlertOverviewViewModel();

            #endregion

            #region Singleton

            // The active flag is persisted only when it changes from false to true; the Persist
            // task is not awaited.
            if (!FollowerSessionState.Instance.FollowerAppActive)
            {
                FollowerSessionState.Instance.FollowerAppActive = true;
                SessionState.Persist().ConfigureAwait(false);
            }

            #endregion

            // Each item the sync service starts moves the loading counter forward, which updates
            // the bound item-count text.
            NorvevexSyncService.StartedSyncingNextItemAsyncCallback += IncreaseLoadingNumber;

            // Fire-and-forget: the constructor returns before storage and server loading finish;
            // a load that throws clears the sync flags set above, so later syncs can run.
            InitializeStorage().ContinueWith(task =>
            {
                IsSyncing = false;
                IsObjectsSyncing = false;
            }, TaskContinuationOptions.OnlyOnFaulted);

            // Resolved from the MvvmCross container; the handler is attached before Start, so
            // status events raised when monitoring starts are still received.
            this._connectivityManager = Mvx.Resolve<IConnectivityManager>();
            this._connectivityManager.NetworkStatusChangedEvent += ConnectivityManagerOnNetworkStatusChangedEvent;
            this._connectivityManager.Start(string.Empty);
        }


        /// <summary>
        /// Increments the counter and raises LoadingAmmount, so the "n of 10" text re-reads
        /// _loadingNumber.
        /// </summary>
        private void IncreaseLoadingNumber()
        {
            _loadingNumber++;
            RaisePropertyChanged(() => LoadingAmmount);
        }

        /// <summary>
        /// A partial sync runs only when no sync is active, the stored status was not Reachable and
        /// the new one is. The last full sync must also be over five minutes old: with a last sync
        /// at 10:00, a reconnect at 10:03 is skipped but one at 10:06 syncs. The stored status is
        /// overwritten only after the check, so the comparison uses the previous value.
        /// </summary>
        private void ConnectivityManagerOnNetworkStatusChangedEvent(object sender, NetworkStatusEventArgs e)
        {
            if (!IsSyncing 
                && FollowerSessionState.NetworkStatus != ENetworkStatus.Reachable 
                && e.Status == ENetworkStatus.Reachable)
            {
                if (SessionState.LastSyncDate < DateTime.UtcNow.Subtract(new TimeSpan(0, 5, 0)))
                {
                    PartialSync().ConfigureAwait(false);
                    NorvevexDay.Instance.UpdateCurrentNorvevexDay();
                }
            }

            FollowerSessionState.NetworkStatus = e.Status;
            DashboardOverview.RaiseHasInternet();
        }

        #region Sync

        /// <summary>
        /// Counts loading steps against the fixed total "10" shown in LoadingAmmount;
        /// InitializeStorage and manual refresh reset it to 1.
        /// </summary>
        private int _loadingNumber = 1;

        /// <summary>
        /// Steps run in order: CMS files, then all friends, then republishing the followed
        /// participant. Next come the day and route refreshes between MakeSureCdeIsInitialized and
        /// WaitForCde, then six loads in parallel, then socket start-up and finally
        /// InitializeCmsSync. An exception from any awaited load faults the returned task.
        /// </summary>
        private async Task InitializeStorage()
        {
            this._loadingNumber = 1;
            await CmsFile.Refresh().ConfigureAwait(false);
            await FriendBusiness.GetAllAsync().ConfigureAwait(false);
            if (FollowerSessionState.Instance.HasParticipantActive)
            {
                FriendBusiness.PublishFollowedFriend(FollowerSessionState.Instance.FollowedParticipantId);
            }

            NorvevexDay.Instance.MakeSureCdeIsInitialized();
            await NorvevexDayBusiness.RefreshInitRefesh().ConfigureAwait(false);
            await RouteBusiness.RefreshInitRefesh().ConfigureAwait(false);
            NorvevexDay.Instance.WaitForCde();
            //Init rest of NORVEVEX.
            var startBlock = StartBlockBusiness.GetAllAsync();
            var news = NewsBusiness.GetAllAsync();
            var weather = WeatherBusiness.GetAllAsync();
            var routeInformation = RouteInformationBusiness.GetAllAsync();
            var routes = RouteBusiness.GetAllAsync();
            var alert = AlertBusiness.GetAsync();

            // The six loads started above run concurrently; if any throws, this await throws and
            // skips the socket and CMS steps.
            await Task.WhenAll(startBlock, news, weather, routeInformation, routes, alert).ConfigureAwait(false);
            IncreaseLoadingNumber();

            // On a first run LastSyncDate is still MinValue, so IsObjectsSyncing stays true and
            // the first-load texts remain until a sync callback or PartialSync clears it.
            if (SessionState.LastSyncDate != DateTime.MinValue)
            {
                IsObjectsSyncing = false;
            }

            NorvevexSocket.SetInitTask();
            // When SetInitTask leaves no task to await, Reinit is called; InitTask is awaited
            // below in either case.
            if (NorvevexSocket.InitTask == null)
            {
                NorvevexSocket.Reinit();
            }

            try
            {
                // Socket start-up errors are swallowed so the CMS sync below still runs.
                await NorvevexSocket.InitTask.ConfigureAwait(false);
            }
            catch (Exception)
            { 
            }


            await InitializeCmsSync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns at once if a sync is active. Otherwise it sets up the CMS service info and sync
        /// callbacks when InitializeCmsSync has not done so, and then runs ProcessPartialSync.
        /// Every exception is caught, so the flags and _manualSync are reset on success and on
        /// failure alike.
        /// </summary>
        public async Task PartialSync()
        {
            if (IsSyncing)
            {
                return;
            }

            IsSyncing = true;

            try
            {
                if (!CmsServiceInfo.IsInitialized)
                {
                    CmsServiceInfo.InitializeDefault(NorvevexConstants.VersionServiceUrl,
                        Version, Platform, CmsInstance, Mvx.Resolve<ISecurityContext>());

                    // Unlike the call in InitializeCmsSync, this await keeps the captured context.
                    await CmsServiceInfo.Default.RetrieveVersionInfo();

                    // These callbacks mirror those added in InitializeCmsSync: a start raises
                    // IsSyncing, success goes through SyncSuccessAsyncHandler, and an error clears
                    // both flags.
                    SyncService.SyncStartedAsyncCallback += (progress) =>
                    {
                        IsSyncing = true;
                    };

                    SyncService.SyncObjectsSuccessAsyncCallback += () =>
                    {
                        SyncSuccessAsyncHandler(null);
                    };

                    SyncService.SyncSuccessAsyncCallback += (syncProgress) =>
                    {
                        SyncSuccessAsyncHandler(syncProgress);
                    };

                    SyncService.SyncErrorAsyncCallback += (result, ex) =>
                    {
                        IsSyncing = false;
                        IsObjectsSyncing = false;
                    };

                    SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();

                    if (!NorvevexSocket.IsInitialized())
                    {
                        NorvevexSocket.SetInitTask();
                        await NorvevexSocket.InitTask.ConfigureAwait(false);
                    }
                }

                await ProcessPartialSync().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                //Something went wrong while trying to sync.
            }

            // Only in the NotReachable state, not in Reachable or ReachableViaCarrierDataNetwork,
            // is the local improvement step run after syncing.
            if (FollowerSessionState.NetworkStatus == ENetworkStatus.NotReachable)
            {
                await FriendBusiness.ImproveMattiesLocally().ConfigureAwait(false);
            }


            // Clearing _manualSync here returns the loading texts to their non-manual cases for
            // the next sync.
            IsSyncing = false;
            IsObjectsSyncing = false;
            _manualSync = false;
        }

        /// <summary>
        /// The route and friend updates are started but not awaited, so the counter,
        /// LastPartialSyncDate and the persisted state are updated before those updates finish. The
        /// sync service's partial sync and the followed-friend publish then follow in order.
        /// </summary>
        private async Task ProcessPartialSync()
        {
            if (!NorvevexSocket.IsInitialized())
            {
                NorvevexSocket.SetInitTask();
                await NorvevexSocket.InitTask.ConfigureAwait(false);
            }

            RouteBusiness.UpdateFromService().ConfigureAwait(false);
            FriendBusiness.UpdateFriendsFromSocket().ConfigureAwait(false);
            IncreaseLoadingNumber();

            SessionState.LastPartialSyncDate = DateTime.UtcNow;
            // Both notifications are raised because the string property is derived from the same
            // stored date.
            RaisePropertyChanged(() => LastPartialSyncDate);
            RaisePropertyChanged(() => LastPartialSyncDateAsString);
            await SessionState.Persist().ConfigureAwait(false);

            await Mvx.Resolve<INorvevexSyncService>().ProcessPartialSync().ConfigureAwait(false);

            if (FollowerSessionState.Instance.HasParticipantActive)
            {
                FriendBusiness.PublishFollowedFriend(FollowerSessionState.Instance.FollowedParticipantId);
            }
        }

        #region Sync Functions

        /// <summary>
        /// Initialize the app from the server.
        /// </summary>
        /// <returns></returns>
        public async Task InitializeCmsSync()
        {
            // The security context is set on every call, including the branch that ends in a
            // partial sync.
            UncommonRequestHelper.SecurityContext = Mvx.Resolve<ISecurityContext>();
            if (CmsServiceInfo.IsInitialized)
            {
                // Set up by an earlier main screen of this process: a partial sync loads this one
                // and clears the flags set in the constructor.
                IsSyncing = false;
                await PartialSync().ConfigureAwait(false);
                return;
            }

            // InitializeDefault runs before the try, so a request failure below leaves the service
            // info already initialized.
            CmsServiceInfo.InitializeDefault(NorvevexConstants.VersionServiceUrl,
                Version, Platform, CmsInstance, Mvx.Resolve<ISecurityContext>());

            try
            {
                await CmsServiceInfo.Default.RetrieveVersionInfo().ConfigureAwait(false);

                SyncService.SyncStartedAsyncCallback += (progress) =>
                {
                    IsSyncing = true;
                };

                SyncService.SyncObjectsSuccessAsyncCallback += () =>
                {
                    SyncSuccessAsyncHandler(null);
                };

                SyncService.SyncSuccessAsyncCallback += (syncProgress) =>
                {
                    SyncSuccessAsyncHandler(syncProgress);
                };

                SyncService.SyncErrorAsyncCallback += (result, ex) =>
                {
                    IsSyncing = false;
                    IsObjectsSyncing = false;
                };

                SyncService.SecurityContext = Mvx.Resolve<ISecurityContext>();

                if (!NorvevexSocket.IsInitialized())
                {
                    NorvevexSocket.SetInitTask();
                    await NorvevexSocket.InitTask.ConfigureAwait(false);
                }

                // Unlike ProcessPartialSync, the route and friend updates are awaited together
                // here before publishing and the full sync.
                var routeUpdate = RouteBusiness.UpdateFromService();
                var friendUpdate = FriendBusiness.UpdateFriendsFromSocket();
                await Task.WhenAll(routeUpdate, friendUpdate).ConfigureAwait(false);

                if (FollowerSessionState.Instance.HasParticipantActive)
                {
                    FriendBusiness.PublishFollowedFriend(FollowerSessionState.Instance.FollowedParticipantId);
                }

                IncreaseLoadingNumber();
                // Runs the sync service's full sync, not the partial one used by
                // ProcessPartialSync.
                await Mvx.Resolve<INorvevexSyncService>().ProcessSync().ConfigureAwait(false);

                SessionState.LastPartialSyncDate = DateTime.UtcNow;
                RaisePropertyChanged(() => LastPartialSyncDate);
                RaisePropertyChanged(() => LastPartialSyncDateAsString);
                await SessionState.Persist().ConfigureAwait(false);
            }
            catch (UncommonRequestException e)
            {
                // One-shot retry: the first UncommonRequestException blocks for one second and
                // restarts InitializeCmsSync without awaiting it, then clears _reInit, so a later
                // failure does not retry. Both flags are cleared whether or not a retry was
                // started.
                if (_reInit)
                {
                    _reInit = false;
                    Task.Delay(1000).Wait();
                    InitializeCmsSync().ConfigureAwait(false);
                }
                IsSyncing = false;
                IsObjectsSyncing = false;
            }

            if (FollowerSessionState.NetworkStatus == ENetworkStatus.NotReachable)
            {
                await FriendBusiness.ImproveMattiesLocally().ConfigureAwait(false);
            }
        }

        private bool _reInit = true;

        /// <summary>
        /// Handles both sync-success callbacks: object-sync success passes null and full success
        /// passes the progress. Refresh is not awaited, while Persist is waited on synchronously,
        /// so the new LastSyncDate is stored before the dashboard is refreshed.
        /// </summary>
        private void SyncSuccessAsyncHandler(SyncProgress syncProgress)
        {
            CmsFile.Refresh();
            IsSyncing = false;
            IsObjectsSyncing = false;
            // Subtracting a zero TimeSpan leaves the current UTC time; this date feeds the
            // five-minute check on reconnect and the loading texts.
            SessionState.LastSyncDate = DateTime.UtcNow.Subtract(new TimeSpan(0, 0, 0));
            SessionState.Persist().Wait();
            // A successful sync proves the connection works, so NotReachable is raised to
            // ReachableViaCarrierDataNetwork and the dashboard is refreshed.
            if (FollowerSessionState.NetworkStatus == ENetworkStatus.NotReachable)
            {
                FollowerSessionState.NetworkStatus = ENetworkStatus.ReachableViaCarrierDataNetwork;
                DashboardOverview.RaiseHasInternet();
            }

            DashboardOverview.RaiseLastUpdateString();
        }

        #endregion

        #endregion

        #region properties

        /// <summary>
        /// Every set raises a change notification, even when the value is unchanged.
        /// </summary>
        public bool IsSyncing
        {
            get { return _isSyncing; }
            set
            {
                _isSyncing = value;
                RaisePropertyChanged(() => IsSyncing);
            }
        }

        public bool IsObjectsSyncing
        {
            get { return _isObjectsSyncing; }
            set
            {
                _isObjectsSyncing = value;
                RaisePropertyChanged(() => IsObjectsSyncing);
            }
        }

        /// <summary>
        /// Backed by SessionState rather than a field, so it survives in the persisted session.
        /// </summary>
        public DateTime LastPartialSyncDate
        {
            get { return SessionState.LastPartialSyncDate; }
            set
            {
                SessionState.LastPartialSyncDate = value;
                RaisePropertyChanged(() => LastPartialSyncDate);
                RaisePropertyChanged(() => LastPartialSyncDateAsString);
            }
        }

        public string LastPartialSyncDateAsString
        {
            // Converts the stored UTC date to local time and formats it with the culture's long
            // date pattern "D", so the time of day is not shown.
            get { return SessionState.LastPartialSyncDate.ToLocalTime().ToString("D"); }
        }

        #region ViewModels

        /// <summary>
        /// Each overview is created once in the constructor; setting a new one raises a change
        /// notification for rebinding.
        /// </summary>
        public DashboardOverviewViewModel DashboardOverview
        {
            get { return _dashboardOverview; }
            set
            {
                _dashboardOverview = value;
                RaisePropertyChanged(() => DashboardOverview);
            }
        }

        public RouteOverviewViewModel RouteOverview
        {
            get { return _routeOverview; }
            set
            {
                _routeOverview = value;
                RaisePropertyChanged(() => RouteOverview);
            }
        }

        public FriendOverviewViewModel FriendOverview
        {
            get { return _friendOverview; }
            set
            {
                _friendOverview = value;
                RaisePropertyChanged(() => FriendOverview);
            }
        }

        public AlertOverviewViewModel AlertOverview
        {
            get { return _alertOverview; }
            set
            {
                _alertOverview = value;
                RaisePropertyChanged(() => AlertOverview);
            }
        }

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Each read returns a new command that navigates to the information screen.
        /// </summary>
        public ICommand InformationOverviewCommand
        {
            get { return new MvxCommand(() => ShowViewModel<InformationViewModel>()); }
        }

        public ICommand ConfigurationCommand
        {
            get { return new MvxCommand(() => ShowViewModel<ConfigurationViewModel>()); }
        }

        /// <summary>
        /// Resets the counter to 1 and sets both manual flags. It then raises the three loading
        /// texts so the view switches to the manual case before starting a partial sync that is not
        /// awaited. If a sync is already running, PartialSync returns early and _manualSync stays
        /// set until a later PartialSync completes.
        /// </summary>
        public ICommand ManualRefreshCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    _loadingNumber = 1;
                    IsObjectsSyncing = true;
                    _manualSync = true;

                    RaisePropertyChanged(() => LoadingAmmount);
                    RaisePropertyChanged(() => LoadingText);
                    RaisePropertyChanged(() => LoadingRetrieved);

                    PartialSync().ConfigureAwait(false);
                });
            }
        }

        /// <summary>
        /// With a past sync, IsObjectsSyncing set and a manual refresh, the text is LoadingManual.
        /// With a past sync alone it is LoadingLocal, and with no sync yet (MinValue) it is
        /// LoadingFirst.
        /// </summary>
        public string LoadingText
        {
            get
            {
                //Is manual sync
                if (SessionState.LastSyncDate != DateTime.MinValue && IsObjectsSyncing && _manualSync)
                {
                    return TextSource.GetText("LoadingManual");
                }

                //Is partial after the first 
                if (SessionState.LastSyncDate != DateTime.MinValue)
                {
                    return TextSource.GetText("LoadingLocal");
                }

                return TextSource.GetText("LoadingFirst");
            }
        }

        /// <summary>
        /// The LoadingItems format gets the counter and the fixed total "10", for example 3 and
        /// "10" after two increments. It is empty for non-manual syncs once a first sync exists.
        /// </summary>
        public string LoadingAmmount
        {
            get
            {
                //Is manual sync
                if (SessionState.LastSyncDate != DateTime.MinValue && IsObjectsSyncing && _manualSync)
                {
                    return string.Format(TextSource.GetText("LoadingItems"), _loadingNumber, "10");
                }

                //Is partial
                if (SessionState.LastSyncDate != DateTime.MinValue)
                {
                    return string.Empty;
                }

                return string.Format(TextSource.GetText("LoadingItems"), _loadingNumber, "10");
            }
        }

        /// <summary>
        /// Non-empty on a first run with no sync date, or during a manual refresh after one; empty
        /// otherwise.
        /// </summary>
        public string LoadingRetrieved
        {
            get
            {
                //Is manual sync
                if (SessionState.LastSyncDate == DateTime.MinValue 
                    || (SessionState.LastSyncDate != DateTime.MinValue && IsObjectsSyncing && _manualSync))
                {
                    return TextSource.GetText("LoadingRetreived");
                }

                return string.Empty;
            }
        }
        #endregion
    }
}

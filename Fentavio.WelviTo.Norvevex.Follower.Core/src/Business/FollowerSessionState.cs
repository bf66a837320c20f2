/*
 * Sets up and initializes the follower app's session singleton on top of the shared SessionState.
 * InitializeDefaultInstance creates the instance, and with it the configuration store, then loads
 * Config from that store. It then fills any null route or POI type selection, copies the followed
 * participant into the shared Friend selection, and runs Initialize. Initialize does the shared
 * setup first and the friend view-model setup second. The followed participant is kept in the base
 * class's registered participant id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Follower.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;
using Fentavio.WelviTo.Norvevex.Shared.Core.Configuration;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Configuration;
using Fentavio.WelviTo.Fma.Mvx.Presentation;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Cirrious.CrossCore;

namespace Fentavio.WelviTo.Norvevex.Follower.Core.Business
{
    public class FollowerSessionState : SessionState
    {
        private const string StoreFileName = "config.json";

        protected FollowerSessionState()
            : base()
        {
            ConfigurationManager = new ConfigurationManager(StoreFileName);

            // The ?? keeps any selection already present; only a null one gets these four route
            // types and four POI types.
            SelectedRouteTypes = SelectedRouteTypes ?? new List<ERouteType>(){ ERouteType.T30, ERouteType.T40, ERouteType.T50, ERouteType.M40};
            SelectedPoiTypes = SelectedPoiTypes ?? new List<EPoiType>() { EPoiType.Water, EPoiType.Medical, EPoiType.Toilet, EPoiType.Overnight};


            ShouldShowHelpOverlay = true;
        }

        public static FollowerSessionState Instance { get; protected set; }
        
        public static ENetworkStatus NetworkStatus { get; set; }

        public new static async Task InitializeDefaultInstance()
        {
#pragma warning disable 612
            // Warning 612, use of an obsolete member, is silenced only around this constructor
            // call.
            Instance = new FollowerSessionState();
#pragma warning restore 612

            Config = await ConfigurationManager.LoadAsync<Config>().ConfigureAwait(false);

            // Same defaults as in the constructor, applied again once the configuration has
            // loaded.
            SelectedRouteTypes = SelectedRouteTypes ?? new List<ERouteType>() { ERouteType.T30, ERouteType.T40, ERouteType.T50, ERouteType.M40 };
            SelectedPoiTypes = SelectedPoiTypes ?? new List<EPoiType>() { EPoiType.Water, EPoiType.Medical, EPoiType.Toilet, EPoiType.Overnight };

            
            // Runs before Instance.Initialize, so the Friend selection is already set when the
            // friend setup starts.
            Norvevex.Shared.Core.Business.Friend.SelectedFriendId = Instance.FollowedParticipantId;

            await Instance.Initialize().ConfigureAwait(false);
            
        }

        
        /// <summary>
        /// Alias for RegisteredParticipantId, so reads and writes go to the base class's storage.
        /// </summary>
        public int FollowedParticipantId
        {
            get { return RegisteredParticipantId; }
            set { RegisteredParticipantId = value; }
        }

        public bool HasParticipantActive
        {
            // An id of zero counts as no followed participant.
            get { return FollowedParticipantId != 0; }
        }

        public new async Task Initialize()
        {
            await InitializeShared().ConfigureAwait(false);

            InitializeVmBusiness();
        }

        private void InitializeVmBusiness()
        {
            SingletonBase<Norvevex.Shared.Core.Presentation.Friend>.Instance.Initialize();
        }

        /// <summary>
        /// Only reruns Initialize; Instance is not recreated and the configuration is not reloaded.
        /// </summary>
        public new async Task ResetSession()
        {
            await Initialize().ConfigureAwait(false);
        }
    }
}

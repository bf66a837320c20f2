/*
 * Holds the participant's session: registration fields stored in a Config loaded from config.json,
 * default map filter selections, and a startup sequence for business and presentation singletons.
 * InitializeDefaultInstance must come first. It builds the instance, which sets
 * ConfigurationManager, then loads Config, fills any missing filter defaults, and calls
 * Initialize. Initialize prepares the History, Lbm and Participant stores and shared state before
 * the presentation singletons. ResetSession repeats only Initialize and does not reload Config.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fentavio.WelviTo.Norvevex.Participant.Core.Presentation;
using Fentavio.WelviTo.Norvevex.Participant.Core.Services.Interfaces;
using Fentavio.WelviTo.Norvevex.Shared.Core.Configuration;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
using Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces;
using Fentavio.WelviTo.Fma.Mvx.Business;
using Fentavio.WelviTo.Fma.Mvx.Configuration;
using Fentavio.WelviTo.MvxPlugins.ConnectivityManager;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;

namespace Fentavio.WelviTo.Norvevex.Participant.Core.Business
{
    public class ParticipantSessionState : Shared.Core.Business.SessionState
    {
        private const string StoreFileName = "config.json";

        protected ParticipantSessionState()
        {
            // ConfigurationManager is shared state that InitializeDefaultInstance uses right after
            // construction, so it must be set here.
            ConfigurationManager = new ConfigurationManager(StoreFileName);

            if (SelectedRouteTypes == null)
            {
                SelectedRouteTypes = new List<ERouteType>
                {
                    ERouteType.T30,
                    ERouteType.T40,
                    ERouteType.T50,
                    ERouteType.M40,
                };
            }

            if (SelectedPoiTypes == null)
            {
                SelectedPoiTypes = new List<EPoiType>
                {
                    EPoiType.Ambulance,
                    EPoiType.Danger,
                    EPoiType.Police,
                    EPoiType.Red,
                };
            }
        }

        public static bool DontCloseTheApp { get; set; }

        public static ParticipantSessionState Instance { get; protected set; }

        /// <summary>
        /// This property and the two below read and write Config, so Config must be loaded first.
        /// </summary>
        public string RegisteredParticipant
        {
            get { return Config.RegisteredParticipant; }
            set { Config.RegisteredParticipant = value; }
        }

        public string MobilePhoneNumber
        {
            get { return Config.MobilePhoneNumber; }
            set { Config.MobilePhoneNumber = value; }
        }

        public DateTime DateOfBirth
        {
            get { return Config.DateOfBirth; }
            set { Config.DateOfBirth = value; }
        }

        /// <summary>
        /// Unlike the registration fields above, this value is kept only in memory and is not
        /// stored in Config.
        /// </summary>
        public bool Resigned { get; set; }

        public bool IsActivated
        {
            get
            {
                // For example, null, "" or "   " count as not activated.
                return !string.IsNullOrWhiteSpace(RegisteredParticipant);
            }
        }

        /// <summary>
        /// Config is loaded after the instance is created, and the filter defaults are checked
        /// again afterwards, so a loaded config without selections still gets the four default route
        /// types and the four default point types.
        /// </summary>
        public static async Task InitializeDefaultInstance()
        {
            // The constructor must run before LoadAsync because it creates the
            // ConfigurationManager used there.
            Instance = new ParticipantSessionState();
            Config = await ConfigurationManager.LoadAsync<Config>().ConfigureAwait(false);

            // These checks run after loading because the defaults set in the constructor come
            // before Config is replaced.
            if (SelectedRouteTypes == null)
            {
                SelectedRouteTypes = new List<ERouteType>
                {
                    ERouteType.T30,
                    ERouteType.T40,
                    ERouteType.T50,
                    ERouteType.M40,
                };
            }

            if (SelectedPoiTypes == null)
            {
                SelectedPoiTypes = new List<EPoiType>
                {
                    EPoiType.Ambulance,
                    EPoiType.Danger,
                    EPoiType.Police,
                    EPoiType.Red,
                };
            }          

            await Instance.Initialize().ConfigureAwait(false);
        }

        public async Task Initialize()
        {
            try
            {
                History.Initialize();
                Lbm.Initialize();
                Participant.Initialize();
                // Shared initialization finishes before the presentation singletons start.
                await InitializeShared().ConfigureAwait(false);

                InitializeVmBusiness();
            }
            catch (MvxException ex)
            {
            }
        }

        private void InitializeVmBusiness()
        {
            // Presentation singletons are initialized after their business stores.
            Presentation.Participant.Instance.Initialize();
            Presentation.History.Instance.Initialize();
            Presentation.Lbm.Instance.Initialize();
        }

        public async Task ResetSession()
        {
            await Initialize().ConfigureAwait(false);
        }

        /// <summary>
        /// This is static, so every user of the session shares one network status.
        /// </summary>
        public static ENetworkStatus NetworkStatus { get; set; }
    }
}
